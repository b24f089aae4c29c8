/*
 * Drives the failure popup: on entry it slides the window in and records the death. Once the
 * first-level guide is finished, it counts losses to choose between pushing a special-sale
 * context, making a full-screen call with a wingsuit store hint, or doing neither. Before the
 * guide is finished, it instead limits the buttons to a two-step retry-then-mission path kept in
 * PlayerPrefs. Button handlers restart the level through the GameSceneManager carried by the
 * context, switch scenes, or push the options menu.
 */
using DG.Tweening;
using DG.Tweening.Core;
using QuavaVan;
using System;
using UnityEngine;

public class FailMenuView : BaseView
{
    public Transform failWindow;
    public UILabel label_title;
    public GameObject btn_retry;
    public GameObject btn_mainmenu;
    public GameObject btn_setting;
    public GameObject btn_mission;
    /// <summary>
    /// Fetched from the main camera on each OnEnter; OnRetryBtnClick tweens its fade alpha, so
    /// OnEnter must have run first.
    /// </summary>
    private CameraFade m_cameraFade;
    public override void OnEnter(BaseContext context)
    {
        this.m_cameraFade = Camera.main.GetComponent<CameraFade>();
        this.m_cameraFade.enabled = true;
        FailMenuContext failContext = (FailMenuContext) context;
        // Starts the window one screen width to the left so the OutBack tween slides it into the
        // centre.
        this.failWindow.localPosition = new Vector3(-Screen.width, 0f, 0f);
        this.failWindow.DOLocalMoveX(0f, 0.5f, false).SetEase(Ease.OutBack, 1f, 0f);
        MSingleton<FlurryAnalysis>.Instance.DieEvent(failContext.gameSceneManager.curLevel.levelName);
        base.gameObject.SetActive(true);
        if (PlayerPrefs.GetInt("isFirstLevelBeginnerGuidComplete", 0) == 1)
        {
            MSingleton<PlayerData>.Instance.numberOfLose++;
            MSingleton<PlayerData>.Instance.Save();
            MSingleton<PlayerSelectedInfo>.Instance.interruptCount++;
            // Qualifies on the first loss and every third one: numberOfLose 1, 3, 6 and 9 enter
            // here, while 2, 4 and 5 fall through to the else-if check.
            if ((MSingleton<PlayerData>.Instance.numberOfLose == 1) || ((MSingleton<PlayerData>.Instance.numberOfLose != 0) && ((MSingleton<PlayerData>.Instance.numberOfLose % 3) == 0)))
            {
                // The special sale is pushed while either purchase is still missing; with both
                // bought, only the full-screen call runs.
                if (!MSingleton<PlayerData>.Instance.purchaseFistSell || !MSingleton<PlayerData>.Instance.purchaseSecondSell)
                {
                    MSingleton<ContextManager>.Instance.Push(new SpecialSellContext());
                }
                else
                {
                    Platform.ShowFullScreenSmall();
                }
            }
            else if (!MSingleton<PlayerSelectedInfo>.Instance.adShowed || (((Time.time - MSingleton<PlayerSelectedInfo>.Instance.levelStartTime) >= 60f) || (MSingleton<PlayerSelectedInfo>.Instance.interruptCount >= 3)))
            {
                MSingleton<PlayerSelectedInfo>.Instance.interruptCount = 0;
                MSingleton<PlayerSelectedInfo>.Instance.resetLevelStartTime = true;
                Platform.ShowFullScreenSmall();
                int suitIndex = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.GetSuitIndex(MSingleton<PlayerSelectedInfo>.Instance.SelectedSuit.suitName);
                // Scans only suits after the selected one in database order and offers the first
                // one not owned; if all are owned, no hint is pushed.
                for (int i = suitIndex + 1; i < MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.suitDatabase.Length; i++)
                {
                    Suit suit = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.suitDatabase[i];
                    if (!MSingleton<PlayerData>.Instance.suitsDictionary.ContainsKey(suit.suitName))
                    {
                        MSingleton<ContextManager>.Instance.Push(new StoreHintWindowContext("Do you want a better wingsuit?", failContext.gameSceneManager, suit));
                        break;
                    }
                }
            }
        }
        if (PlayerPrefs.GetInt("isRatingShow", 0) == 1)
        {
            Platform.ShowFeatureView();
        }
        base.OnEnter(context);
        int guideComplete = PlayerPrefs.GetInt("isFirstLevelBeginnerGuidComplete", 0);
        int failTwice = PlayerPrefs.GetInt("isFailTwice", 0);
        // First failure before the guide ends: only Retry is shown, and isFailTwice is stored so
        // the next failure takes the branch below.
        if (guideComplete == 0 && failTwice == 0)
        {
            MSingleton<FlurryAnalysis>.Instance.TutorialShowEvent("18");

            PlayerPrefs.SetInt("isFailTwice", 1);
            this.label_title.text = "[b]Try Again!";
            this.btn_retry.SetActive(true);
            this.btn_mainmenu.SetActive(false);
            this.btn_setting.SetActive(false);
            this.btn_mission.SetActive(false);
        }
        else if (guideComplete == 0 && failTwice == 1)
        {
            MSingleton<FlurryAnalysis>.Instance.TutorialShowEvent("19");
            this.label_title.text = "[b]Try Again!";
            this.btn_mission.SetActive(true);
            this.btn_retry.SetActive(false);
            this.btn_mainmenu.SetActive(false);
            this.btn_setting.SetActive(false);
        }
        else
            this.btn_mission.SetActive(false);
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        Platform.HideFeatureView();
        base.gameObject.SetActive(false);
    }

    public void OnRetryBtnClick()
    {
        if (PlayerPrefs.GetInt("isFirstLevelBeginnerGuidComplete", 0) == 0)
        {
            MSingleton<FlurryAnalysis>.Instance.TutorialCompleteEvent("18");
        }

        AudioManager.Instance.PlayBtnClick();
        this.btn_retry.transform.DOShakeScale(0.2f, 0.3f, 10, 90f);
        // Reads the GameSceneManager from the top of the context stack, so a FailMenuContext must
        // be on top when Retry is clicked; it is captured here because the stack is emptied below.
        GameSceneManager gsm = ((FailMenuContext) MSingleton<ContextManager>.Instance.PeekOrNull()).gameSceneManager;
        // Restores normal time so the fade tween, which runs on scaled time, can advance.
        Time.timeScale = 1f;
        DOTween.To(new DOGetter<float>(m_cameraFade.GetFadeAlpha), new DOSetter<float>(m_cameraFade.SetFadeTexAlpha), 1f, 0.3f);
        // SetUpdate(true) runs the slide on unscaled time; when it finishes, every context is
        // popped, the player object is destroyed, and gsm.OnEnter restarts the level.
        this.failWindow.DOLocalMoveX(-Screen.width, 0.3f, false).SetUpdate<Tweener>(true).OnComplete(delegate {
            while (MSingleton<ContextManager>.Instance.PeekOrNull() != null)
                MSingleton<ContextManager>.Instance.Pop();
            UnityEngine.Object.DestroyImmediate(gsm.player.gameObject);
            gsm.OnEnter();
        });
    }

    public void OnMainMenuBtnClick()
    {
        AudioManager.Instance.PlayBtnClick();
        this.btn_mainmenu.transform.DOShakeScale(0.2f, 0.3f, 10, 90f);
        MSingleton<SceneSwitcher>.Instance.ChangeScene(SceneEnum.StartScene);
        MSingleton<PlayerSelectedInfo>.Instance.showFullScreenSmallAtMainMenu = false;
    }

    public void OnMissionBtnClick()
    {
        if (PlayerPrefs.GetInt("isFirstLevelBeginnerGuidComplete", 0) == 0)
        {
            // Setting this flag ends the tutorial path, so later failures go through the
            // loss-counting logic in OnEnter.
            PlayerPrefs.SetInt("isFirstLevelBeginnerGuidComplete", 1);
            MSingleton<FlurryAnalysis>.Instance.TutorialCompleteEvent("19");
        }
        AudioManager.Instance.PlayBtnClick();
        this.btn_mission.transform.DOShakeScale(0.2f, 0.3f, 10, 90f);
        MSingleton<PlayerSelectedInfo>.Instance.selectSceneStartView = SelectSceneStartView.Level;
        MSingleton<SceneSwitcher>.Instance.ChangeScene(SceneEnum.SelectScene);
    }

    public void OnSettingBtnClick()
    {
        AudioManager.Instance.PlayBtnClick();
        this.btn_setting.transform.DOShakeScale(0.2f, 0.3f, 10, 90f);
        MSingleton<ContextManager>.Instance.Push(new OptionMenuContext());
    }

}
