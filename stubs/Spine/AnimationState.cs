// Stand-in for the Spine runtime (Spine): only the members the game calls. There is no skeleton data: every animation lasts
// AnimationState.DefaultDuration seconds, skeletons have no slots and no Spine events are keyed.
using System.Collections.Generic;
using System.Text;

namespace Spine
{
    public class AnimationState
    {
        public const float DefaultDuration = 1f;
        public delegate void StartEndDelegate(AnimationState state, int trackIndex);
        public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);
        public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);
        public event StartEndDelegate Start, End;
        public event EventDelegate Event;
        public event CompleteDelegate Complete;
        public float TimeScale = 1f;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public TrackEntry GetCurrent(int trackIndex) => trackIndex < tracks.Count ? tracks[trackIndex] : null;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry(animationName, loop);
            SetCurrent(trackIndex, entry);
            return entry;
        }

        // Queued after the last entry of the track: with delay <= 0 it starts when that entry ends, else delay seconds after it starts.
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay = 0)
        {
            var entry = new TrackEntry(animationName, loop);
            TrackEntry last = Expand(trackIndex);
            if (last != null) { while (last.next != null) last = last.next; last.next = entry; }
            else tracks[trackIndex] = entry;
            // No mix duration is taken off, as Spine does with the mix set between the two
            // animations, so a queued entry starts exactly when the last one ends: with
            // DefaultDuration 1, a delay of 0 after one entry becomes 1.
            if (delay <= 0) delay = last != null ? delay + last.EndTime : 0;
            entry.delay = delay;
            return entry;
        }

        public void ClearTracks()
        {
            for (int i = 0; i < tracks.Count; i++) ClearTrack(i);
            tracks.Clear();
        }

        void ClearTrack(int trackIndex)
        {
            if (trackIndex >= tracks.Count || tracks[trackIndex] == null) return;
            End?.Invoke(this, trackIndex);
            if (trackIndex < tracks.Count) tracks[trackIndex] = null;
        }

        TrackEntry Expand(int index)
        {
            while (tracks.Count <= index) tracks.Add(null);
            return tracks[index];
        }

        void SetCurrent(int index, TrackEntry entry)
        {
            if (Expand(index) != null) End?.Invoke(this, index);
            Expand(index);
            tracks[index] = entry;
            Start?.Invoke(this, index);
        }

        // Called each frame by the SkeletonAnimation: advances the tracks, moves to queued entries and ends finished ones (as Spine's Update).
        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry current = tracks[i];
                if (current == null) continue;
                current.Time += delta;
                TrackEntry next = current.next;
                if (next != null)
                {
                    next.Time = current.LastTime - next.delay;
                    if (next.Time >= 0) SetCurrent(i, next);
                }
                else if (!current.loop && current.LastTime >= current.EndTime) ClearTrack(i);
            }
        }

        // Raises Complete when an entry reaches its end (each loop for a looping one), as Spine's Apply.
        public void Apply()
        {
            // Spine's Apply takes a Skeleton and poses it; this one takes none, poses nothing and
            // only raises Complete and moves LastTime up to Time.
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry current = tracks[i];
                if (current == null) continue;
                float time = current.Time, lastTime = current.LastTime, endTime = current.EndTime;
                if (!current.loop && time > endTime) time = endTime;
                if (current.loop ? lastTime % endTime > time % endTime : lastTime < endTime && time >= endTime)
                    Complete?.Invoke(this, i, (int)(time / endTime));
                current.LastTime = current.Time;
            }
        }

        public override string ToString()
        {
            var buffer = new StringBuilder();
            foreach (TrackEntry entry in tracks)
            {
                if (entry == null) continue;
                if (buffer.Length > 0) buffer.Append(", ");
                buffer.Append(entry);
            }
            return buffer.Length == 0 ? "<none>" : buffer.ToString();
        }
    }

    public class TrackEntry
    {
        internal readonly string animationName;
        internal readonly bool loop;
        internal TrackEntry next;
        internal float delay;
        internal float EndTime = AnimationState.DefaultDuration;
        public float Time, LastTime = -1;

        internal TrackEntry(string animationName, bool loop) { this.animationName = animationName; this.loop = loop; }

        public override string ToString() => animationName;
    }

    public class EventData
    {
        public EventData(string name) { Name = name; }
        public string Name { get; }
        public string name => Name;
    }

    public class Event
    {
        /// <summary>
        /// The time argument is dropped, so this Event has no Time, unlike Spine's.
        /// </summary>
        public Event(float time, EventData data) { Data = data; }
        public EventData Data { get; }
    }

    public class SlotData
    {
        public string name;
    }

    public class Slot
    {
        public SlotData Data = new SlotData();
        public float r = 1, g = 1, b = 1, a = 1;
    }

    public class Skeleton
    {
        public List<Slot> Slots = new List<Slot>();
    }
}
