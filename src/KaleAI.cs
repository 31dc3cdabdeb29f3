using UnityEngine;

/// <summary>
/// A team's castle; under 50 health it counts as weak. A puck of the other team hitting it takes
/// health off it.
/// </summary>
public class KaleAI : MonoBehaviour
{
	public float health = 100f;

	void OnCollisionEnter2D(Collision2D other)
	{
		PlayaAI playa = other.gameObject.GetComponent<PlayaAI>();
		if (playa != null)
		{
			GameControllerAI.Instance.KaleHit(this, playa);
		}
	}
}
