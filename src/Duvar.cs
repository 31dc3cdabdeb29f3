using UnityEngine;

/// <summary>
/// One side of a wall; a puck's hit plays its Spine animation from the start.
/// </summary>
public class Duvar : MonoBehaviour
{
	private SkeletonAnimation anim;

	void Awake()
	{
		anim = GetComponent<SkeletonAnimation>();
	}

	public void PlayAnimation(string animationName)
	{
		anim.state.SetAnimation(0, animationName, false);
	}
}
