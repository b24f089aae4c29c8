/*
 * Rating prompt view. Entering scales the window up from 0.9 and records in PlayerPrefs that the
 * prompt has been shown. Yes opens the platform rating flow and flags the click, so the context is
 * popped when the app regains focus. No pops immediately.
 */
using UnityEngine;
using DG.Tweening;
using QuavaVan;

public class RatingMenuView : BaseView
{
    public Transform ratingWindow;

    public bool isRatingClick=false;

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        gameObject.SetActive(true);

        isRatingClick = false;
        // The pause view reads this flag to decide whether to show the feature view.
        PlayerPrefs.SetInt("isRatingShow", 1);

        ratingWindow.localScale = Vector3.one * 0.9f;
        ratingWindow.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        gameObject.SetActive(false);
    }

    public void OnYesBtnClick()
    {
        AudioManager.Instance.PlayBtnClick();
        isRatingClick = true;
        Platform.Rating();
    }
    public void OnNoBtnClick()
    {
        AudioManager.Instance.PlayBtnClick();
        ratingWindow.DOScale(Vector3.one * 0.9f, 0.22f).SetEase(Ease.InBack);
        MSingleton<ContextManager>.Instance.Pop();
    }
    void OnApplicationFocus(bool focus)
    {
        // The pop only happens when the app regains focus after Yes, not on every focus change.
        if (focus && isRatingClick)
        {
            MSingleton<ContextManager>.Instance.Pop();
        }
    }
}
