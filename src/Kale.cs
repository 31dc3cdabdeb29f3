using UnityEngine;

/// <summary>
/// A team's castle; under 50 health it counts as weak. A puck of the other team hitting it takes
/// health off it.
/// </summary>
public class Kale : MonoBehaviour
{
	public float health = 100f;

	void OnCollisionEnter2D(Collision2D other)
	{
		Playa playa = other.gameObject.GetComponent<Playa>();
		if (playa != null && GameController.Instance.isAllReady)
		{
			GameController.Instance.KaleHit(this, playa);
		}
	}
}
