// Stand-in for the DOTween tween library: the DOTween entry class, making sequences and generic
// float tweens.
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = 0f;
            return new ActionTweener(null, duration, Ease.OutQuad,
                () => start = getter(),
                t => setter(start + (endValue - start) * t));
        }
    }
}
