// Stand-in for the DOTween tween library: the ease and rotate-mode enums and the callback, getter
// and setter delegates the game passes in.
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InSine,
        OutQuad,
        OutQuint,
        InBack,
        OutBack,
        OutBounce
    }

    public enum RotateMode
    {
        Fast
    }

    public delegate void TweenCallback();
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}
