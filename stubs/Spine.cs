// Stand-in for the Spine runtime (spine-unity): a skeleton animation whose current track advances
// with the frames. The animation's length, which the skeleton data would hold, is a field here.
using UnityEngine;

namespace Spine
{
	public class TrackEntry
	{
		public string animationName;
		public float time;
		public float endTime;
		public bool loop;
	}

	public class AnimationState
	{
		readonly SkeletonAnimation owner;
		TrackEntry current;

		internal AnimationState(SkeletonAnimation owner) { this.owner = owner; }

		public TrackEntry GetCurrent(int trackIndex) { return trackIndex == 0 ? current : null; }

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			current = new TrackEntry { animationName = animationName, endTime = owner.animationLength, loop = loop };
			return current;
		}

		internal void Update(float delta)
		{
			if (current == null) return;
			current.time += delta;
			if (!current.loop && current.time > current.endTime) current.time = current.endTime;
		}
	}
}

public class SkeletonAnimation : MonoBehaviour
{
	public float animationLength = 1f;
	public Spine.AnimationState state;

	public SkeletonAnimation() { state = new Spine.AnimationState(this); }

	public string AnimationName
	{
		get { Spine.TrackEntry entry = state.GetCurrent(0); return entry == null ? null : entry.animationName; }
		set { if (value != AnimationName) state.SetAnimation(0, value, false); }
	}

	void Update() { state.Update(Time.deltaTime); }
}
