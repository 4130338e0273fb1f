// Stand-in for the DOTween plug-in (DG.Tweening): tweens and sequences that interpolate as the
// engine stand-in's frames pass, on scaled time or, with SetUpdate(true), on unscaled time.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Only Linear, InCubic and OutCubic exist here, a small part of DOTween's Ease.
    /// </summary>
    public enum Ease
    {
        Linear,
        InCubic,
        OutCubic
    }

    /// <summary>
    /// No Incremental loop type here, unlike DOTween.
    /// </summary>
    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal float duration;
        internal float elapsed;
        internal bool unscaled;
        internal Ease ease = Ease.Linear;
        internal int loops = 1;
        internal LoopType loopType;
        internal object id;
        internal TweenCallback onComplete;
        internal bool killed;
        internal bool nested;
        internal UnityEngine.Object target;

        internal static float Eased(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutCubic:
                    float u = 1 - t;
                    return 1 - u * u * u;
                default:
                    return t;
            }
        }

        // Moves the tween to a time from its start; true once it has played out.
        internal bool Goto(float time)
        {
            elapsed = time;
            if ((object)target != null && target == null)
            {
                killed = true;
                return true;
            }
            bool finished = loops >= 0 && duration * loops <= elapsed;
            float local;
            if (duration <= 0)
            {
                local = 1;
            }
            else if (finished)
            {
                local = loopType == LoopType.Yoyo && loops % 2 == 0 ? 0 : 1;
            }
            else
            {
                int cycle = (int)(elapsed / duration);
                local = (elapsed - cycle * duration) / duration;
                if (loopType == LoopType.Yoyo && cycle % 2 == 1)
                {
                    local = 1 - local;
                }
            }
            Apply(Eased(ease, local));
            return finished;
        }

        internal abstract void Apply(float t);
    }

    public class Tweener : Tween
    {
        private readonly Func<object> getter;
        private readonly Action<object, float> setter;
        private object start;

        internal Tweener(UnityEngine.Object target, float duration, Func<object> getter, Action<object, float> setter)
        {
            this.target = target;
            this.duration = duration;
            this.getter = getter;
            this.setter = setter;
        }

        internal override void Apply(float t)
        {
            if (start == null)
            {
                start = getter();
            }
            setter(start, t);
        }
    }

    public class Sequence : Tween
    {
        internal readonly List<(float at, Tween tween, TweenCallback callback)> items = new List<(float, Tween, TweenCallback)>();
        /// <summary>
        /// Indices in fired are never cleared, so a looping sequence runs its callbacks and nested
        /// tweens only in its first cycle, unlike DOTween, which replays them every loop.
        /// </summary>
        private readonly HashSet<int> fired = new HashSet<int>();

        internal override void Apply(float t)
        {
            float time = t * duration;
            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                if (time < item.at || fired.Contains(i) || killed)
                {
                    continue;
                }
                if (item.callback != null)
                {
                    fired.Add(i);
                    item.callback();
                }
                else if (!item.tween.killed && item.tween.Goto(time - item.at))
                {
                    fired.Add(i);
                    item.tween.onComplete?.Invoke();
                }
            }
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        public static Sequence Sequence()
        {
            var s = new Sequence();
            tweens.Add(s);
            return s;
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            tweens.Add(tween);
            return tween;
        }

        /// <summary>
        /// complete is ignored in this stub: every tween just stops where it is and no OnComplete
        /// runs, whereas DOTween with complete true first sends tweens to their end and fires their
        /// callbacks.
        /// </summary>
        public static int KillAll(bool complete = false)
        {
            int count = tweens.Count(t => !t.killed);
            foreach (Tween t in tweens)
            {
                t.killed = true;
            }
            tweens.Clear();
            return count;
        }

        /// <summary>
        /// complete is ignored here too, so matched tweens stop without reaching their end values
        /// or firing OnComplete.
        /// </summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int count = 0;
            foreach (Tween t in tweens.Where(t => !t.killed && (Equals(t.id, targetOrId) || ReferenceEquals(t.target, targetOrId))))
            {
                t.killed = true;
                count++;
            }
            return count;
        }

        // Called by the engine stand-in's frame loop.
        internal static void Step(float scaledDelta, float unscaledDelta)
        {
            foreach (Tween t in tweens.ToList())
            {
                if (t.killed || t.nested)
                {
                    continue;
                }
                if (t.Goto(t.elapsed + (t.unscaled ? unscaledDelta : scaledDelta)) && !t.killed)
                {
                    t.killed = true;
                    t.onComplete?.Invoke();
                }
            }
            tweens.RemoveAll(t => t.killed || t.nested);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.unscaled = isIndependentUpdate;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            t.id = id;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            t.nested = true;
            t.unscaled = s.unscaled;
            s.items.Add((s.duration, t, null));
            s.duration += t.duration * Math.Max(1, t.loops);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.duration += interval;
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.items.Add((s.duration, null, callback));
            return s;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>
        /// Ignores complete, like the other kills in this stub.
        /// </summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            t.killed = true;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, duration, () => target.position,
                (s, t) => target.position = Lerp((Vector3)s, endValue, t)));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, duration, () => target.localScale,
                (s, t) => target.localScale = Lerp((Vector3)s, endValue, t)));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, duration, () => target.localPosition.y,
                (s, t) => target.localPosition = new Vector3(target.localPosition.x, (float)s + (endValue - (float)s) * t, target.localPosition.z)));
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, duration, () => target.color.a,
                (s, t) =>
                {
                    Color c = target.color;
                    c.a = (float)s + (endValue - (float)s) * t;
                    target.color = c;
                }));
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, duration, () => target.color,
                (s, t) => target.color = Color.Lerp((Color)s, endValue, t)));
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, duration, () => target.value,
                (s, t) => target.value = (float)s + (endValue - (float)s) * t));
        }

        private static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * t;
        }
    }
}
