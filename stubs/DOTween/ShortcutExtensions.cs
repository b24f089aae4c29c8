// Stand-in for the DOTween tween library: the Transform shortcuts (move, scale, rotate, shake).
// Each reads its start value when the tween first runs, not when it is made.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 start = Vector3.zero;
            return new ActionTweener(target, duration, Ease.OutQuad,
                () => start = target.position,
                t => target.position = Snap(LerpUnclamped(start, endValue, t), snapping));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 start = Vector3.zero;
            return new ActionTweener(target, duration, Ease.OutQuad,
                () => start = target.localPosition,
                t => target.localPosition = Snap(LerpUnclamped(start, endValue, t), snapping));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float start = 0f;
            return new ActionTweener(target, duration, Ease.OutQuad,
                () => start = target.localPosition.x,
                t =>
                {
                    Vector3 p = target.localPosition;
                    p.x = start + (endValue - start) * t;
                    if (snapping)
                    {
                        p.x = (float)Math.Round(p.x);
                    }
                    target.localPosition = p;
                });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.one;
            return new ActionTweener(target, duration, Ease.OutQuad,
                () => start = target.localScale,
                t => target.localScale = LerpUnclamped(start, endValue, t));
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            Quaternion start = Quaternion.identity;
            return new ActionTweener(target, duration, Ease.OutQuad,
                () => start = target.rotation,
                t => target.rotation = Quaternion.Slerp(start, endValue, t));
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Quaternion start = Quaternion.identity;
            Quaternion end = Quaternion.Euler(endValue);
            return new ActionTweener(target, duration, Ease.OutQuad,
                () => start = target.localRotation,
                t => target.localRotation = Quaternion.Slerp(start, end, t));
        }

        /// <summary>
        /// Shakes the local scale through about vibrato points a second, each pushed up to strength
        /// away from the start scale (less and less with fadeOut), each direction turned from the
        /// opposite of the last by up to randomness degrees; ends on the start scale.
        /// </summary>
        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            Vector3[] path = null;
            return new ActionTweener(target, duration, Ease.Linear,
                () => path = ShakePath(target.localScale, duration, strength, vibrato, randomness, fadeOut),
                t =>
                {
                    t = Mathf.Clamp01(t);
                    int segments = path.Length - 1;
                    float at = t * segments;
                    int i = Math.Min((int)Math.Floor(at), segments - 1);
                    target.localScale = LerpUnclamped(path[i], path[i + 1], at - i);
                });
        }

        private static Vector3[] ShakePath(Vector3 start, float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            int shakes = Math.Max(2, (int)Math.Round(vibrato * duration));
            Vector3[] path = new Vector3[shakes + 2];
            path[0] = start;
            path[path.Length - 1] = start;
            Vector3 direction = RandomDirection();
            for (int i = 1; i <= shakes; i++)
            {
                if (i > 1)
                {
                    Vector3 axis = Vector3.Cross(direction, RandomDirection());
                    float angle = (float)(TweenManager.random.NextDouble() * 2.0 - 1.0) * randomness;
                    direction = (Quaternion.AngleAxis(angle, axis) * -direction).normalized;
                }
                float size = fadeOut ? strength * (shakes - i + 1) / shakes : strength;
                path[i] = start + direction * size;
            }
            return path;
        }

        private static Vector3 RandomDirection()
        {
            // Each shake draws from TweenManager's own fixed-seed System.Random, so every run of
            // the program, and every run after TweenManager.Reset, repeats the same shakes and
            // ignores Random.InitState; DOTween draws shake randomness from UnityEngine.Random.
            System.Random random = TweenManager.random;
            for (int i = 0; i < 16; i++)
            {
                Vector3 v = new Vector3((float)random.NextDouble() * 2f - 1f, (float)random.NextDouble() * 2f - 1f, (float)random.NextDouble() * 2f - 1f);
                float length = v.magnitude;
                if (length > 0.01f && length <= 1f)
                {
                    return v / length;
                }
            }
            return Vector3.up;
        }

        private static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        private static Vector3 Snap(Vector3 v, bool snapping)
        {
            if (!snapping)
            {
                return v;
            }
            return new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
        }
    }
}
