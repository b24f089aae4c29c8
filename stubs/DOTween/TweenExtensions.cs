// Stand-in for the DOTween tween library: the settings chained onto a new tween (ease, loops,
// update on real time, completion callback, sequence building) and Pause/Play.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null && !s.killed)
            {
                s.Append(t);
            }
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            if (s != null && !s.killed)
            {
                s.Join(t);
            }
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            if (s != null && !s.killed)
            {
                s.Add(t, atPosition);
            }
            return s;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.onComplete = action;
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null)
            {
                t.ease = ease;
                t.overshoot = Easing.DefaultOvershoot;
            }
            return t;
        }

        /// <summary>For the Back eases the amplitude is the overshoot; the period is kept for curves that use one.</summary>
        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
        {
            if (t != null)
            {
                t.ease = ease;
                t.overshoot = amplitude;
                t.period = period;
            }
            return t;
        }

        /// <summary>-1 loops forever; each loop restarts from the start values.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null && !t.started)
            {
                t.loops = loops < 0 ? -1 : (loops == 0 ? 1 : loops);
            }
            return t;
        }

        /// <summary>True runs the tween on real time, untouched by Time.timeScale.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null)
            {
                t.independentUpdate = isIndependentUpdate;
            }
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null)
            {
                t.paused = true;
            }
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null)
            {
                t.paused = false;
            }
            return t;
        }
    }
}
