using UnityEngine;

/// <summary>
/// A team's castle; under 50 health it counts as weak.
/// </summary>
public class KaleAI : MonoBehaviour
{
	public float health = 100f;
}
