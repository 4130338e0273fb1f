// Stand-in for the Spine runtime (Spine, Spine.Unity): no animation data is here, so every
// animation lasts one settable default duration; Complete fires at its end and at each loop end.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Spine
{
    /// <summary>
    /// Unlike Spine, which raises Complete at most once per update, one long step here raises it
    /// once per wrapped loop: a 2.5 s step on a 1 s loop raises it twice and leaves 0.5 s on the
    /// clock.
    /// </summary>
    public class TrackEntry
    {
        internal float time;
        internal bool done;

        public string Animation { get; internal set; }
        public bool Loop { get; internal set; }
        public float Duration { get; set; }

        public event AnimationState.TrackEntryDelegate Complete;

        internal void Advance(float delta)
        {
            if (done)
            {
                return;
            }
            time += delta;
            while (time >= Duration && !done)
            {
                if (Loop && Duration > 0)
                {
                    time -= Duration;
                }
                else
                {
                    done = true;
                }
                Complete?.Invoke(this);
            }
        }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        internal readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        /// <summary>
        /// Any name is accepted here, whereas Spine throws for an animation missing from the
        /// skeleton data.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry { Animation = animationName, Loop = loop, Duration = Unity.SkeletonAnimation.DefaultDuration };
            tracks[trackIndex] = entry;
            return entry;
        }
    }

    public class Skeleton
    {
        public string Skin { get; private set; }

        public void SetSkin(string skinName)
        {
            Skin = skinName;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        // Stands in for the missing animation data: how long each animation plays.
        public static float DefaultDuration = 1f;

        public AnimationState state = new AnimationState();
        public Skeleton skeleton = new Skeleton();

        public Skeleton Skeleton
        {
            get { return skeleton; }
        }

        internal override void OnCloned()
        {
            state = new AnimationState();
            skeleton = new Skeleton();
        }

        // Called by the engine stand-in's frame loop, on scaled time.
        internal static void StepAll(float delta)
        {
            foreach (SkeletonAnimation sa in Host.Objects.ToList().SelectMany(o => o.components.OfType<SkeletonAnimation>()).ToList())
            {
                if (Host.IsLive(sa))
                {
                    foreach (TrackEntry entry in sa.state.tracks.Values.ToList())
                    {
                        if (sa.state.tracks.ContainsValue(entry))
                        {
                            entry.Advance(delta);
                        }
                    }
                }
            }
        }
    }
}
