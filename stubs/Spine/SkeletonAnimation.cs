// Stand-in for the Spine Unity runtime's SkeletonAnimation component (Spine.Unity): holds the skeleton and
// its animation state, which it moves on with the stand-in clock while the object is active and enabled.
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonAnimation : MonoBehaviour
	{
		static readonly List<SkeletonAnimation> live = new List<SkeletonAnimation>();
		static bool hooked;

		Spine.AnimationState animationState;
		Skeleton skeletonInstance;

		public Spine.AnimationState state
		{
			get
			{
				if (animationState == null)
				{
					animationState = new Spine.AnimationState();
					Register(this);
				}
				return animationState;
			}
		}

		public Skeleton skeleton
		{
			get
			{
				if (skeletonInstance == null)
				{
					skeletonInstance = new Skeleton();
				}
				return skeletonInstance;
			}
		}

		static void Register(SkeletonAnimation s)
		{
			if (!hooked)
			{
				hooked = true;
				Player.Frame += Tick;
			}
			live.Add(s);
		}

		static void Tick()
		{
			float dt = Time.deltaTime;
			foreach (SkeletonAnimation s in live.ToArray())
			{
				if (s == null)
				{
					live.Remove(s);
					continue;
				}
				if (s.isActiveAndEnabled)
				{
					s.animationState.Update(dt);
				}
			}
		}
	}
}
