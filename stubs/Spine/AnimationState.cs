// Stand-in for the Spine runtime: AnimationState and TrackEntry (animations known by name only, no skeleton data).
using System.Collections.Generic;

namespace Spine
{
	/// <summary>
	/// Keeps one current entry per track, with entries queued behind it. An entry set on a track
	/// becomes current and raises Start; on the next Update it completes (duration 0 without data),
	/// raising Complete and then End, and the next queued entry starts. A looping entry raises
	/// Complete on each Update and stays current. Spine events fire only through RaiseEvent.
	/// Listeners on the entry hear each event before listeners on the state.
	/// </summary>
	public class AnimationState
	{
		public delegate void TrackEntryDelegate(TrackEntry trackEntry);
		public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Spine.Event e);

		public event TrackEntryDelegate Start;
		public event TrackEntryDelegate End;
		public event TrackEntryDelegate Complete;
		public event TrackEntryEventDelegate Event;

		private readonly SortedDictionary<int, TrackEntry> tracks = new SortedDictionary<int, TrackEntry>();

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			TrackEntry entry = new TrackEntry(this, trackIndex, animationName, loop, 0f);
			TrackEntry old = GetCurrent(trackIndex);
			tracks[trackIndex] = entry;
			if (old != null)
			{
				old.next = null;
				RaiseEnd(old);
			}
			if (GetCurrent(trackIndex) == entry)
			{
				RaiseStart(entry);
			}
			return entry;
		}

		public TrackEntry GetCurrent(int trackIndex)
		{
			TrackEntry entry;
			tracks.TryGetValue(trackIndex, out entry);
			return entry;
		}

		/// <summary>Removes the track's entry and its queue; the current entry raises End.</summary>
		public void ClearTrack(int trackIndex)
		{
			TrackEntry old = GetCurrent(trackIndex);
			if (old == null)
			{
				return;
			}
			tracks.Remove(trackIndex);
			old.next = null;
			RaiseEnd(old);
		}

		public void ClearTracks()
		{
			foreach (int trackIndex in new List<int>(tracks.Keys))
			{
				ClearTrack(trackIndex);
			}
		}

		/// <summary>Without skeleton data there is nothing to mix out, so every track is cleared.</summary>
		public void SetEmptyAnimations(float mixDuration)
		{
			ClearTracks();
		}

		/// <summary>
		/// Advances every entry that was current when the call began; entries set by listeners during
		/// the call wait for the next Update. Nothing advances when delta (times the entry's
		/// TimeScale) is not positive.
		/// </summary>
		public void Update(float delta)
		{
			if (delta <= 0f)
			{
				return;
			}
			foreach (TrackEntry entry in new List<TrackEntry>(tracks.Values))
			{
				if (GetCurrent(entry.TrackIndex) != entry || entry.TimeScale <= 0f)
				{
					continue;
				}
				entry.TrackTime += delta * entry.TimeScale;
				if (entry.TrackTime >= entry.animation.duration)
				{
					RaiseComplete(entry);
				}
			}
		}

		/// <summary>
		/// For tests and callers acting as the animation: raises the Spine event e on entry, to the
		/// entry's Event listeners and then the state's.
		/// </summary>
		public void RaiseEvent(TrackEntry entry, Spine.Event e)
		{
			entry.OnEvent(e);
			if (Event != null)
			{
				Event(entry, e);
			}
		}

		/// <summary>
		/// For tests and callers acting as the animation: entry completes as if it reached its end:
		/// Complete is raised; if the entry is still current and does not loop, it raises End and the
		/// next queued entry starts (behind a looping entry, once its delay has passed).
		/// </summary>
		public void RaiseComplete(TrackEntry entry)
		{
			entry.IsComplete = true;
			entry.OnComplete();
			if (Complete != null)
			{
				Complete(entry);
			}
			if (GetCurrent(entry.TrackIndex) != entry)
			{
				return;
			}
			TrackEntry next = entry.next;
			if (entry.Loop && (next == null || entry.TrackTime < next.Delay))
			{
				return;
			}
			entry.next = null;
			if (next != null)
			{
				tracks[entry.TrackIndex] = next;
			}
			else
			{
				tracks.Remove(entry.TrackIndex);
			}
			RaiseEnd(entry);
			if (next != null && GetCurrent(next.TrackIndex) == next)
			{
				RaiseStart(next);
			}
		}

		private void RaiseStart(TrackEntry entry)
		{
			entry.OnStart();
			if (Start != null)
			{
				Start(entry);
			}
		}

		private void RaiseEnd(TrackEntry entry)
		{
			entry.OnEnd();
			if (End != null)
			{
				End(entry);
			}
		}
	}

	/// <summary>One animation played on one track of an AnimationState.</summary>
	public class TrackEntry
	{
		public Animation animation;
		public int TrackIndex { get; private set; }
		public bool Loop;
		public float Delay;
		public float TimeScale = 1f;
		public float TrackTime;
		/// <summary>True once the entry has completed at least once.</summary>
		public bool IsComplete { get; internal set; }

		public event AnimationState.TrackEntryDelegate Start;
		public event AnimationState.TrackEntryDelegate End;
		public event AnimationState.TrackEntryDelegate Complete;
		public event AnimationState.TrackEntryEventDelegate Event;

		internal TrackEntry next;
		private readonly AnimationState state;

		internal TrackEntry(AnimationState state, int trackIndex, string animationName, bool loop, float delay)
		{
			this.state = state;
			animation = new Animation(animationName, 0f);
			TrackIndex = trackIndex;
			Loop = loop;
			Delay = delay;
		}

		/// <summary>
		/// For tests: raises the Spine event named name on this entry, as the animation would at a
		/// keyed event (AnimationState.RaiseEvent).
		/// </summary>
		public void RaiseEvent(string name, int intValue = 0)
		{
			EventData data = new EventData(name);
			data.Int = intValue;
			Spine.Event e = new Spine.Event(TrackTime, data);
			state.RaiseEvent(this, e);
		}

		internal void OnStart()
		{
			if (Start != null)
			{
				Start(this);
			}
		}

		internal void OnEnd()
		{
			if (End != null)
			{
				End(this);
			}
		}

		internal void OnComplete()
		{
			if (Complete != null)
			{
				Complete(this);
			}
		}

		internal void OnEvent(Spine.Event e)
		{
			if (Event != null)
			{
				Event(this, e);
			}
		}
	}
}
