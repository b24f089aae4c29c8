/*
 * Replays the TweenAlpha and TweenPosition on the same object 0.2 seconds after OnFinish is
 * called, restarting both from their start values; hooking OnFinish to a tween's finish event
 * repeats the animation with a short pause.
 */
using UnityEngine;

public class LightTween : MonoBehaviour {
    private TweenAlpha alphaTweener;
    private TweenPosition positionTweener;

    void Awake()
    {
        alphaTweener = GetComponent<TweenAlpha>();
        positionTweener = GetComponent<TweenPosition>();
    }

    public void OnFinish()
    {
        Invoke("RestartTweens", 0.2f);
    }

    private void RestartTweens()
    {
        alphaTweener.ResetToBeginning();
        alphaTweener.PlayForward();
        positionTweener.ResetToBeginning();
        positionTweener.PlayForward();
    }
}
