/*
 * Exit confirmation with Yes, More Games and No buttons. The entry layout depends on Platform.
 * When the small full-screen view is ready, it is shown and the title and buttons spread 270 units
 * above and below centre. Otherwise they sit centred and the feature view is shown instead.
 * MoveToPos, registered as the close listener, tweens them back to the centred layout.
 */
using UnityEngine;
using DG.Tweening;
using QuavaVan;

    public class ExitMenuView : BaseView
    {
        public GameObject title;
        public GameObject btn_yes;
        public GameObject btn_moregame;
        public GameObject btn_no;

        /// <summary>
        /// Set in OnEnter to 150 and 270; MoveToPos reuses buttonOffsetX for the centred row.
        /// </summary>
        private float buttonOffsetX = 0;
        private float verticalOffset = 0;

        public override void OnEnter(BaseContext context)
        {   
            base.OnEnter(context);
            gameObject.SetActive(true);


            fullScreenWidget.transform.localScale = Vector3.one*0.9f;
            fullScreenWidget.transform.DOScale(Vector3.one,0.3f).SetEase(Ease.OutBack);

            verticalOffset = 270;
            buttonOffsetX = 150;

            // Registered on every entry, before the layout choice, so closing the small view can
            // recentre the widgets.
            Platform.Instance.RegisterFullScreenExitClosedListener(MoveToPos);
            if(Platform.IsFullScreenSmallReady())
            {
                Platform.ShowFullScreenExitSmall();
                title.transform.localPosition = new Vector3(0,verticalOffset,0);
                btn_yes.transform.localPosition = new Vector3(-buttonOffsetX,-verticalOffset,0);
                btn_moregame.transform.localPosition = new Vector3(0,-verticalOffset,0);
                btn_no.transform.localPosition = new Vector3(buttonOffsetX,-verticalOffset,0);
                Platform.HideFeatureView();
            }
            else
            {
                title.transform.localPosition = new Vector3(0,100f,0);
                btn_yes.transform.localPosition = new Vector3(-buttonOffsetX,0,0);
                btn_moregame.transform.localPosition = new Vector3(0,0,0);
                btn_no.transform.localPosition = new Vector3(buttonOffsetX,0,0);
                Platform.ShowFeatureView();
            }
        }

        public override void OnExit(BaseContext context)
        {   
            base.OnExit(context);
            Platform.HideFeatureView();
            // The object is deactivated only after the 0.22s shrink completes.
            fullScreenWidget.transform.DOScale(Vector3.one*0.9f,0.22f).SetEase(Ease.InBack).
                OnComplete(delegate(){
                gameObject.SetActive(false);
            });
        }

        public void OnYesBtnClick()
        {       
            AudioManager.Instance.PlayBtnClick();
            // The flag and the notification alarm are stored before the quit call.
            PlayerPrefs.SetInt("isFirstOpen",1);
            Platform.SetNotificationAlarm();
            btn_yes.transform.DOShakeScale(0.2f,0.3f, 10,90,true);
            Application.Quit();
        }

        public void OnNoBtnClick()
        {
            AudioManager.Instance.PlayBtnClick();
            // Hides the small full-screen view before popping back to the previous context.
            Platform.HideFullScreenSmall();
            btn_no.transform.DOShakeScale(0.2f,0.3f, 10,90,true);
            MSingleton<ContextManager>.Instance.Pop();
        }

        public void OnMoreGameBtnClick()
        {
            AudioManager.Instance.PlayBtnClick();
            MSingleton<FlurryAnalysis>.Instance.MoreGameClickEvent();
            btn_moregame.transform.DOShakeScale(0.2f,0.3f, 10,90,true);
            Platform.ShowMoreGames();
        }

        public void MoveToPos()
        {
            // Does nothing while the menu is inactive, so a later close event doesn't move hidden
            // widgets.
            if(!gameObject.active)
                return;
                TweenPosition.Begin(title,0.2f,new Vector3(0,100f,0));
                TweenPosition.Begin(btn_yes,0.2f,new Vector3(-buttonOffsetX,0,0));
                TweenPosition.Begin(btn_moregame,0.2f,new Vector3(0,0,0));
                TweenPosition.Begin(btn_no,0.2f,new Vector3(buttonOffsetX,0,0));         
        }
    }
