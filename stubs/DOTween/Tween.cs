// Stand-in for the DOTween tween library: Tween (the base of every tween), Tweener (one value from
// a start to an end), Sequence (tweens placed on a timeline) and the internal tweener that the
// shortcuts and DOTween.To build from a start-reading action and a value-applying action.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        private const float Tolerance = 1e-4f;

        internal float duration;
        internal int loops = 1;
        internal Ease ease;
        internal float overshoot = Easing.DefaultOvershoot;
        internal float period;
        internal bool independentUpdate;
        internal TweenCallback onComplete;
        internal bool paused;
        internal bool killed;
        internal bool nested;
        internal bool started;
        internal bool completed;
        internal int createdFrame;
        internal float position;
        internal int completedLoops;

        internal Tween(Ease defaultEase, float duration)
        {
            ease = defaultEase;
            this.duration = duration < 0f ? 0f : duration;
            TweenManager.Add(this);
        }

        /// <summary>True when the tween's target object has been destroyed.</summary>
        internal virtual bool TargetGone
        {
            get { return false; }
        }

        /// <summary>The length of all loops; a nested tween never loops forever.</summary>
        internal float FullDuration
        {
            get
            {
                if (loops < 0)
                {
                    return nested ? duration : float.PositiveInfinity;
                }
                return duration * Math.Max(loops, 1);
            }
        }

        private int LoopCount
        {
            get { return loops < 0 && !nested ? int.MaxValue : Math.Max(loops, 1); }
        }

        /// <summary>Reads the start values, when the tween first runs.</summary>
        internal abstract void Startup();

        /// <summary>Shows the tween at this fraction (0 to 1) of one loop.</summary>
        internal abstract void Render(float fraction);

        /// <summary>Back to the start of the first loop, showing the start values.</summary>
        internal virtual void Rewind()
        {
            if (started && !killed)
            {
                Render(0f);
            }
            position = 0f;
            completedLoops = 0;
            completed = false;
        }

        /// <summary>A new loop begins: a sequence puts its tweens back to their start.</summary>
        internal virtual void RestartLoop()
        {
        }

        /// <summary>Moves the tween to this time (all loops counted); true when it has finished.</summary>
        internal bool GoTo(float to)
        {
            if (killed)
            {
                return true;
            }
            if (completed)
            {
                return true;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            float full = FullDuration;
            bool done = to >= full - Tolerance;
            if (to < 0f)
            {
                to = 0f;
            }
            int loop;
            float fraction;
            if (duration <= 0f)
            {
                done = true;
                loop = 0;
                fraction = 1f;
            }
            else if (done)
            {
                to = full;
                loop = LoopCount - 1;
                fraction = 1f;
            }
            else
            {
                loop = (int)Math.Floor(to / duration);
                fraction = Mathf.Clamp01((to - loop * duration) / duration);
            }
            if (completedLoops < loop)
            {
                Render(1f);
                RestartLoop();
                completedLoops = loop;
            }
            Render(fraction);
            position = to;
            if (done)
            {
                completed = true;
                TweenManager.Invoke(onComplete);
            }
            return done;
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener(Ease defaultEase, float duration) : base(defaultEase, duration)
        {
        }
    }

    /// <summary>A tweener made of two actions: one reads the start values, one applies an eased fraction.</summary>
    internal sealed class ActionTweener : Tweener
    {
        private readonly UnityEngine.Object target;
        private readonly Action startup;
        private readonly Action<float> apply;

        internal ActionTweener(UnityEngine.Object target, float duration, Ease defaultEase, Action startup, Action<float> apply)
            : base(defaultEase, duration)
        {
            this.target = target;
            this.startup = startup;
            this.apply = apply;
        }

        internal override bool TargetGone
        {
            get { return !ReferenceEquals(target, null) && target == null; }
        }

        internal override void Startup()
        {
            startup?.Invoke();
        }

        internal override void Render(float fraction)
        {
            apply(Easing.Evaluate(ease, fraction, overshoot, period));
        }
    }

    public sealed class Sequence : Tween
    {
        private class Entry
        {
            public Tween tween;
            public float start;
        }

        private readonly List<Entry> entries = new List<Entry>();
        private float lastStart;

        internal Sequence() : base(Ease.Linear, 0f)
        {
        }

        internal void Add(Tween tween, float start)
        {
            if (tween == null || tween == this || tween.killed)
            {
                return;
            }
            tween.nested = true;
            Entry entry = new Entry { tween = tween, start = Math.Max(0f, start) };
            int index = entries.Count;
            while (index > 0 && entries[index - 1].start > entry.start)
            {
                index--;
            }
            entries.Insert(index, entry);
            lastStart = entry.start;
            duration = Math.Max(duration, entry.start + tween.FullDuration);
        }

        internal void Append(Tween tween)
        {
            Add(tween, duration);
        }

        internal void Join(Tween tween)
        {
            Add(tween, lastStart);
        }

        internal override void Startup()
        {
        }

        internal override void Render(float fraction)
        {
            bool end = fraction >= 1f;
            float time = Mathf.Clamp01(Easing.Evaluate(ease, fraction, overshoot, period)) * duration;
            foreach (Entry entry in entries.ToArray())
            {
                Tween child = entry.tween;
                if (child.killed || child.completed)
                {
                    continue;
                }
                if (child.TargetGone)
                {
                    child.killed = true;
                    continue;
                }
                if (end)
                {
                    child.GoTo(child.FullDuration);
                }
                else if (time >= entry.start)
                {
                    child.GoTo(time - entry.start);
                }
            }
        }

        internal override void RestartLoop()
        {
            for (int i = entries.Count - 1; i >= 0; i--)
            {
                entries[i].tween.Rewind();
            }
        }

        internal override void Rewind()
        {
            RestartLoop();
            position = 0f;
            completedLoops = 0;
            completed = false;
        }
    }
}
