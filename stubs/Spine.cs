// Stand-in for the Spine runtime (spine-csharp + spine-unity), headless: no art, nothing is drawn.
// Every clip of the blank skeleton data lasts 1 s; the production clip "pd_001" keys the event
// "product" at 0.5 s. Any skin name is accepted.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Event
    {
        readonly string name;
        public float Time { get; }

        public Event(float time, string name)
        {
            Time = time;
            this.name = name;
        }

        public override string ToString() => name;
    }

    public class Animation
    {
        public string name;
        internal readonly Event[] events;

        public Animation(string name, float duration, params Event[] events)
        {
            this.name = name;
            Duration = duration;
            this.events = events;
        }

        public string Name => name;
        public float Duration { get; set; }
    }

    public class TrackEntry
    {
        public Animation animation;
        internal int trackIndex;
        internal TrackEntry next;

        public Animation Animation => animation;
        public bool Loop { get; set; }
        public float Delay { get; set; }
        public float TrackTime { get; set; }
        public float TimeScale { get; set; } = 1f;
        public float AnimationEnd { get; set; }
    }

    public class Skin
    {
        public string name;

        public Skin(string name) { this.name = name; }

        public string Name => name;
    }

    public class Skeleton
    {
        public Skin skin = new Skin("default");
        public float r = 1f, g = 1f, b = 1f, a = 1f;

        public Skin Skin { get => skin; set => skin = value; }

        /// <summary>
        /// Here any name gives a new empty skin, whereas spine-csharp throws an ArgumentException
        /// for a skin name that the skeleton data does not have.
        /// </summary>
        public void SetSkin(string skinName) => skin = new Skin(skinName);

        /// <summary>
        /// This does nothing here, whereas spine-csharp returns every bone and slot to the setup
        /// pose.
        /// </summary>
        public void SetToSetupPose() { }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        public event TrackEntryDelegate Complete;
        public event TrackEntryEventDelegate Event;
        public float TimeScale { get; set; } = 1f;

        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        static Animation Clip(string name) =>
            name == "pd_001" ? new Animation(name, 1f, new Event(0.5f, "product")) : new Animation(name, 1f);

        public TrackEntry GetCurrent(int trackIndex) => trackIndex < tracks.Count ? tracks[trackIndex] : null;

        public void ClearTracks() => tracks.Clear();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            // Any name gives a clip here, whereas spine-csharp throws an ArgumentException for an
            // animation name that the skeleton data does not have.
            var animation = Clip(animationName);
            var entry = new TrackEntry { animation = animation, trackIndex = trackIndex, Loop = loop, AnimationEnd = animation.Duration };
            while (tracks.Count <= trackIndex)
                tracks.Add(null);
            tracks[trackIndex] = entry;
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var last = GetCurrent(trackIndex);
            if (last == null)
            {
                var first = SetAnimation(trackIndex, animationName, loop);
                first.Delay = delay;
                return first;
            }
            while (last.next != null)
                last = last.next;
            if (delay <= 0)
            {
                float d = last.AnimationEnd;
                delay += last.Loop ? d * (1 + (int)(last.TrackTime / d)) : Math.Max(d, last.TrackTime);
            }
            var animation = Clip(animationName);
            last.next = new TrackEntry { animation = animation, trackIndex = trackIndex, Loop = loop, AnimationEnd = animation.Duration, Delay = delay };
            return last.next;
        }

        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                var current = tracks[i];
                if (current == null)
                    continue;
                float d = delta * current.TimeScale;
                if (current.Delay > 0)
                {
                    current.Delay -= d;
                    if (current.Delay > 0)
                        continue;
                    d = -current.Delay;
                    current.Delay = 0;
                }
                float from = current.TrackTime;
                current.TrackTime += d;
                Fire(current, from);
                var next = current.next;
                if (GetCurrent(i) == current && next != null && current.TrackTime >= next.Delay)
                {
                    next.TrackTime = current.TrackTime - next.Delay;
                    next.Delay = 0;
                    tracks[i] = next;
                    Fire(next, 0);
                }
            }
        }

        // Events keyed in (from, TrackTime] and the end of every loop crossed, in time order; stops
        // when a handler replaces the entry.
        void Fire(TrackEntry entry, float from)
        {
            float end = entry.AnimationEnd, to = entry.TrackTime;
            for (int k = entry.Loop ? (int)(from / end) : 0; k * end <= to; k++)
            {
                foreach (var e in entry.animation.events)
                {
                    float t = k * end + e.Time;
                    if (t > from && t <= to)
                    {
                        Event?.Invoke(entry, e);
                        if (GetCurrent(entry.trackIndex) != entry)
                            return;
                    }
                }
                float loopEnd = (k + 1) * end;
                if (loopEnd > from && loopEnd <= to)
                {
                    Complete?.Invoke(entry);
                    if (GetCurrent(entry.trackIndex) != entry)
                        return;
                }
                if (!entry.Loop)
                    break;
            }
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
    }

    public static class SkeletonExtensions
    {
        public static void SetColor(this Skeleton skeleton, Color color)
        {
            skeleton.r = color.r;
            skeleton.g = color.g;
            skeleton.b = color.b;
            skeleton.a = color.a;
        }
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public Skeleton skeleton;

        public virtual void Awake() => Initialize(false);

        public virtual void Initialize(bool overwrite)
        {
            if (skeleton != null && !overwrite)
                return;
            skeleton = new Skeleton();
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public AnimationState state;
        public float timeScale = 1f;
        public string _animationName;   // the starting animation set in the scene; Initialize plays it
        public bool loop;

        public AnimationState AnimationState => state;
        public string AnimationName => state?.GetCurrent(0)?.Animation.Name;

        public override void Initialize(bool overwrite)
        {
            if (state != null && !overwrite)
                return;
            base.Initialize(overwrite);
            state = new AnimationState();
            if (!string.IsNullOrEmpty(_animationName))
                state.SetAnimation(0, _animationName, loop);
        }

        void Update() => state.Update(Time.deltaTime * timeScale);
    }

    public class SkeletonGraphic : UnityEngine.UI.MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        public float timeScale = 1f;
        Skeleton skeleton;
        AnimationState state;

        public Skeleton Skeleton { get { Initialize(false); return skeleton; } }
        public AnimationState AnimationState { get { Initialize(false); return state; } }

        public void Initialize(bool overwrite)
        {
            if (state != null && !overwrite)
                return;
            skeleton = new Skeleton();
            state = new AnimationState();
        }

        void Update() => AnimationState.Update(Time.deltaTime * timeScale);
    }
}
