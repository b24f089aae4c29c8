// Stand-in for the DOTween tween library: the manager that drives every live tween once a frame,
// after LateUpdate, on scaled or real time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenManager
    {
        private const int ShakeSeed = 1234;

        private static readonly List<Tween> tweens = new List<Tween>();

        /// <summary>The random source of shakes, apart from the game's own.</summary>
        internal static System.Random random = new System.Random(ShakeSeed);

        static TweenManager()
        {
            // Tweens advance once a frame after LateUpdate, whereas DOTween's default update type
            // advances them in Update.
            PlayerLoop.LateFrame += Update;
        }

        internal static void Add(Tween tween)
        {
            tween.createdFrame = PlayerLoop.frameCount;
            tweens.Add(tween);
        }

        /// <summary>Forgets every tween, as a fresh start of the program.</summary>
        internal static void Reset()
        {
            foreach (Tween tween in tweens)
            {
                tween.killed = true;
            }
            tweens.Clear();
            random = new System.Random(ShakeSeed);
        }

        internal static void Invoke(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                PlayerLoop.LogException(e);
            }
        }

        private static void Update()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.killed || tween.nested)
                {
                    tweens.Remove(tween);
                    continue;
                }
                if (tween.paused || tween.createdFrame >= PlayerLoop.frameCount)
                {
                    continue;
                }
                if (tween.TargetGone)
                {
                    tween.killed = true;
                    tweens.Remove(tween);
                    continue;
                }
                float delta = tween.independentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
                bool done;
                try
                {
                    done = tween.GoTo(tween.position + delta);
                }
                catch (Exception e)
                {
                    PlayerLoop.LogException(e);
                    done = true;
                }
                if (done)
                {
                    tween.killed = true;
                    tweens.Remove(tween);
                }
            }
        }
    }
}
