// Stands in for DOTween (DG.Tweening): tweens, sequences and their settings, advanced each frame by a hidden driver object.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutBack,
        OutBounce
    }

    public enum LoopType
    {
        Yoyo
    }

    public abstract class Tween
    {
        internal object target;
        internal float delay;
        internal float duration;
        internal int loops = 1;
        internal Ease? ease;
        internal Action onComplete;
        internal readonly int createdFrame = Time.frameCount;
        internal bool killed;
        internal bool started;
        float elapsed;

        internal abstract void Begin();

        internal abstract void Render(float t);

        internal abstract bool TargetGone { get; }

        internal void Goto(float p)
        {
            if (!started)
            {
                started = true;
                Begin();
            }
            Render(Evaluate(p));
        }

        internal bool Advance(float dt)
        {
            elapsed += dt;
            float t = elapsed - delay;
            if (t < 0)
            {
                return false;
            }
            bool done = loops >= 0 && t >= duration * loops;
            int loop = Math.Max(loops, 1) - 1;
            float p = 1;
            if (!done && duration > 0)
            {
                loop = (int)(t / duration);
                p = t / duration - loop;
            }
            Goto(loop % 2 == 1 ? 1 - p : p);
            return done;
        }

        float Evaluate(float p)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return p;
                case Ease.OutBack:
                    const float s = 1.70158f;
                    p -= 1;
                    return p * p * ((s + 1) * p + s) + 1;
                case Ease.OutBounce:
                    if (p < 1 / 2.75f)
                    {
                        return 7.5625f * p * p;
                    }
                    if (p < 2 / 2.75f)
                    {
                        p -= 1.5f / 2.75f;
                        return 7.5625f * p * p + 0.75f;
                    }
                    if (p < 2.5f / 2.75f)
                    {
                        p -= 2.25f / 2.75f;
                        return 7.5625f * p * p + 0.9375f;
                    }
                    p -= 2.625f / 2.75f;
                    return 7.5625f * p * p + 0.984375f;
                default:
                    return p * (2 - p);
            }
        }
    }

    public sealed class Tweener : Tween
    {
        readonly Func<Action<float>> begin;
        Action<float> setter;

        internal Tweener(object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
        }

        internal override void Begin()
        {
            setter = begin();
        }

        internal override void Render(float t)
        {
            setter(t);
        }

        internal override bool TargetGone => target is Object o && o == null;
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> children = new List<Tween>();

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        internal void Add(Tween child)
        {
            children.Add(child);
            // A child counts for only one pass, because its loops are left out here and in Render.
            // DOTween plays the finite loops of a nested tween inside the sequence and adds them
            // to the sequence's duration.
            duration += child.delay + child.duration;
        }

        internal override void Begin()
        {
        }

        internal override void Render(float t)
        {
            float at = t * duration;
            float start = duration;
            for (int i = children.Count - 1; i >= 0; i--)
            {
                var child = children[i];
                start -= child.delay + child.duration;
                if (child.started && at < start + child.delay)
                {
                    child.Goto(0);
                }
            }
            start = 0;
            foreach (var child in children)
            {
                float local = at - start - child.delay;
                if (local >= 0)
                {
                    child.Goto(child.duration > 0 ? Math.Min(local / child.duration, 1) : 1);
                }
                start += child.delay + child.duration;
            }
        }

        internal override bool TargetGone => children.Exists(c => c.TargetGone);
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static TweenDriver driver;

        static DOTween()
        {
            Engine.Resetting += () => tweens.Clear();
        }

        public static Sequence Sequence()
        {
            var sequence = new Sequence();
            Play(sequence);
            return sequence;
        }

        public static int Kill(object targetOrId)
        {
            int count = 0;
            foreach (var tween in tweens)
            {
                if (!tween.killed && Equals(tween.target, targetOrId))
                {
                    tween.killed = true;
                    count++;
                }
            }
            tweens.RemoveAll(t => t.killed);
            return count;
        }

        internal static void Play(Tween tween)
        {
            tweens.Add(tween);
            if (driver == null)
            {
                var go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<TweenDriver>();
            }
        }

        internal static void Detach(Tween tween)
        {
            tweens.Remove(tween);
        }

        internal static void Step(float dt)
        {
            foreach (var tween in tweens.ToArray())
            {
                if (tween.killed || tween.createdFrame >= Time.frameCount)
                {
                    continue;
                }
                if (tween.TargetGone)
                {
                    tween.killed = true;
                }
                else if (tween.Advance(dt))
                {
                    tween.killed = true;
                    tween.onComplete?.Invoke();
                }
            }
            tweens.RemoveAll(t => t.killed);
        }
    }

    sealed class TweenDriver : MonoBehaviour
    {
        void Update()
        {
            DOTween.Step(Time.deltaTime);
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween tween)
        {
            tween.killed = true;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.delay = delay;
            return tween;
        }

        /// <summary>
        /// loopType is ignored, so every tween with loops plays yoyo-style: Advance runs
        /// odd-numbered loops backwards. DOTween instead restarts each loop for LoopType.Restart
        /// and builds on the end value for LoopType.Incremental.
        /// </summary>
        public static T SetLoops<T>(this T tween, int loops, LoopType loopType) where T : Tween
        {
            tween.loops = loops;
            return tween;
        }

        public static T OnComplete<T>(this T tween, Action action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }

        public static Sequence Append(this Sequence sequence, Tween tween)
        {
            // An appended tween leaves the list that Step advances, and the sequence moves it only
            // through Goto. Its OnComplete callback therefore never fires in this stub, while
            // DOTween calls the callbacks of nested tweens.
            DOTween.Detach(tween);
            sequence.Add(tween);
            return sequence;
        }
    }
}
