/*
 * Scales the credits window in on entry; on Back it shrinks the window and pops the context.
 * canClose lets Back act only after the opening tween ends, and only once per close.
 */
using UnityEngine;
using DG.Tweening;
using QuavaVan;

    public class CreditsMenuView : BaseView
    {
        public Transform btn_Close;
        public Transform creditWindow;

        bool canClose = false;

        public override void OnEnter(BaseContext context)
        {
            base.OnEnter(context);
            gameObject.SetActive(true);

            canClose = false;
            creditWindow.localScale = Vector3.one*0.9f;
            creditWindow.DOScale(Vector3.one,0.3f).SetEase(Ease.OutBack).
                OnComplete(()=>{ canClose = true; });
        }

        public override void OnExit(BaseContext context)
        {
            base.OnExit(context);
            gameObject.SetActive(false);
        }

        public void OnBackBtnClick()
        {
            if(!canClose)
                return;
            // Cleared before the tweens so repeated clicks during the 0.22s shrink can't pop
            // twice.
            canClose = false;
            AudioManager.Instance.PlayBtnClick();
            btn_Close.DOShakeScale(0.2f,0.3f, 10,90,true);
            creditWindow.DOScale(Vector3.one*0.9f,0.22f).SetEase(Ease.InBack).
                OnComplete(()=>{ MSingleton<ContextManager>.Instance.Pop(); });
        }
    }
