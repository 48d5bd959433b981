// Stand-in for the Spine runtime's animation state (namespace Spine: AnimationState, TrackEntry, Animation,
// Skeleton). No skeleton data is here, so every animation lasts AnimationState.ClipSeconds (1 s, scaled by
// the entry's and the state's timeScale) on the stand-in clock; Complete fires when a clip ends, and on every
// round of a looping one. Complete takes handlers of either form the game writes: (state, trackIndex,
// loopCount) or (TrackEntry). The state's text form is the name of the animation on track 0, as callers read it.
using System;
using System.Collections.Generic;

namespace Spine
{
	public class Animation
	{
		public string name;

		public Animation(string name)
		{
			this.name = name;
		}

		public override string ToString()
		{
			return name;
		}
	}

	public class TrackEntry
	{
		public Animation animation;
		public bool loop;
		public float timeScale = 1f;
		public int trackIndex;
		internal float time;
		internal int completed;

		public override string ToString()
		{
			return animation == null ? "<none>" : animation.name;
		}
	}

	public class Skeleton
	{
		/// <summary>Puts bones and slots back in the setup pose; there are none here to move.</summary>
		public void SetToSetupPose()
		{
		}
	}

	public class AnimationState
	{
		public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);
		public delegate void TrackEntryDelegate(TrackEntry trackEntry);

		/// <summary>Stand-in only: how long every animation clip lasts, in seconds.</summary>
		public static float ClipSeconds = 1f;

		readonly List<TrackEntry> tracks = new List<TrackEntry>();
		CompleteEvent complete = new CompleteEvent();

		public float TimeScale = 1f;

		public CompleteEvent Complete
		{
			get { return complete; }
			set { complete = value ?? new CompleteEvent(); }
		}

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			while (tracks.Count <= trackIndex)
			{
				tracks.Add(null);
			}
			TrackEntry entry = new TrackEntry { animation = new Animation(animationName), loop = loop, trackIndex = trackIndex };
			tracks[trackIndex] = entry;
			return entry;
		}

		public void ClearTracks()
		{
			tracks.Clear();
		}

		/// <summary>Moves every track on by the frame's time and fires Complete for each clip round that ends.</summary>
		public void Update(float delta)
		{
			for (int i = 0; i < tracks.Count; i++)
			{
				TrackEntry entry = tracks[i];
				if (entry == null || (!entry.loop && entry.completed > 0))
				{
					continue;
				}
				entry.time += delta * TimeScale * entry.timeScale;
				while (ClipSeconds > 0f && entry.time >= ClipSeconds * (entry.completed + 1))
				{
					entry.completed++;
					complete.Raise(this, entry);
					if (!entry.loop || i >= tracks.Count || tracks[i] != entry)
					{
						break;
					}
				}
			}
		}

		public override string ToString()
		{
			List<string> names = new List<string>();
			foreach (TrackEntry e in tracks)
			{
				if (e != null && e.animation != null)
				{
					names.Add(e.animation.name);
				}
			}
			return names.Count == 0 ? "<none>" : string.Join(", ", names);
		}

		/// <summary>The Complete event, taking handlers of either form with += and -=.</summary>
		public sealed class CompleteEvent
		{
			readonly List<Delegate> handlers = new List<Delegate>();

			public static CompleteEvent operator +(CompleteEvent e, CompleteDelegate d)
			{
				return Add(e, d);
			}

			public static CompleteEvent operator +(CompleteEvent e, TrackEntryDelegate d)
			{
				return Add(e, d);
			}

			public static CompleteEvent operator -(CompleteEvent e, CompleteDelegate d)
			{
				return Remove(e, d);
			}

			public static CompleteEvent operator -(CompleteEvent e, TrackEntryDelegate d)
			{
				return Remove(e, d);
			}

			static CompleteEvent Add(CompleteEvent e, Delegate d)
			{
				if (e == null)
				{
					e = new CompleteEvent();
				}
				if (d != null)
				{
					e.handlers.Add(d);
				}
				return e;
			}

			static CompleteEvent Remove(CompleteEvent e, Delegate d)
			{
				if (e == null)
				{
					return new CompleteEvent();
				}
				int i = e.handlers.FindLastIndex(h => h.Equals(d));
				if (i >= 0)
				{
					e.handlers.RemoveAt(i);
				}
				return e;
			}

			internal void Raise(AnimationState state, TrackEntry entry)
			{
				foreach (Delegate d in handlers.ToArray())
				{
					CompleteDelegate c = d as CompleteDelegate;
					if (c != null)
					{
						c(state, entry.trackIndex, entry.completed);
					}
					else
					{
						((TrackEntryDelegate)d)(entry);
					}
				}
			}
		}
	}
}
