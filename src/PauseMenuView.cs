/*
 * Shows the pause overlay over a running level. Entering slides the panel in, stops music and sets
 * the time scale to zero, and may show a full-screen ad once enough time or enough pauses have
 * passed. The buttons resume, restart the level, switch to the start scene or push the options
 * screen. Resume and retry slide the panel out before popping contexts, and exiting restores music
 * and the normal time scale. Only resume checks canClose, which stays false until the slide-in
 * ends and is cleared again on the click, so a second tap cannot pop twice.
 */
using UnityEngine;
using DG.Tweening;
using QuavaVan;

public class PauseMenuView : BaseView
{
    public Transform pauseMenu;
    public Transform btn_resume;
    public Transform btn_retry;
    public Transform btn_mainmenu;
    public Transform btn_setting;
    bool isRetry = false;
    /// <summary>
    /// Becomes true only when the slide-in tween completes, and the resume button checks it.
    /// </summary>
    bool canClose = false;
    CameraFade m_cameraFade;
    public override void OnEnter(BaseContext context)
    {
        // Cached because the retry button later tweens this component's fade alpha up to 1 before
        // restarting.
        m_cameraFade = Camera.main.GetComponent<CameraFade>();
        m_cameraFade.enabled = true;
        var gameContext = (PauseMenuContext)context;
        MSingleton<FlurryAnalysis>.Instance.PauseEvent(gameContext.gameSceneManager.curLevel.levelName);
        AudioManager.Instance.StopAllMusic();

        canClose = false;
        // The panel starts one screen width to the left. SetUpdate(true) runs the tween on
        // unscaled time, which it needs because the time scale is set to zero a few lines below.
        pauseMenu.localPosition = new Vector3(-Screen.width, 0, 0);
        pauseMenu.DOLocalMoveX(0, 0.5f).SetEase(Ease.OutBack).SetUpdate(true)
            .OnComplete(() =>
            {
                canClose = true;
            });


        // The ad counters only run after the first-level guide is marked complete. Example: a
        // pause 70 s after levelStartTime shows the ad, and so does the third pause within 60 s.
        // Either case resets the counter to 0 and the start time to now.
        if (PlayerPrefs.GetInt("isFirstLevelBeginnerGuidComplete", 0) == 1)
        {
            MSingleton<PlayerSelectedInfo>.Instance.interruptCount += 1;
            bool _isAdCooldownTimeUp = Time.time - MSingleton<PlayerSelectedInfo>.Instance.levelStartTime >= 60f;
            bool _isOverFrequencyLimit = MSingleton<PlayerSelectedInfo>.Instance.interruptCount >= 3;
            if (_isAdCooldownTimeUp || _isOverFrequencyLimit)
            {
                MSingleton<PlayerSelectedInfo>.Instance.interruptCount = 0;
                MSingleton<PlayerSelectedInfo>.Instance.levelStartTime = Time.time;
                MSingleton<PlayerSelectedInfo>.Instance.adShowed = true;
                MSingleton<PlayerSelectedInfo>.Instance.resetLevelStartTime = false;
                Platform.ShowFullScreenSmall();
            }
        }

        gameObject.SetActive(true);
        // This freezes gameplay. Tweens in this view that must move while paused use
        // SetUpdate(true).
        Time.timeScale = 0.0f;
        base.OnEnter(context);

        //rating show
        if (PlayerPrefs.GetInt("isRatingShow", 0) == 1)
        {
            // The rating view sets this flag to 1 in its OnEnter, so the feature view appears on
            // every pause after the rating prompt has been shown once.
            Platform.ShowFeatureView();
        }
    }

    public override void OnExit(BaseContext context)
    {
        AudioManager.Instance.PlayOrContinueMusic();
        base.OnExit(context);
        // The time scale is restored here, so leaving through OnExit unpauses the game.
        Time.timeScale = 1.0f;
        Platform.HideFeatureView();
        gameObject.SetActive(false);
    }

    public void OnResumeBtnClick()
    {        
        if (!canClose) return;
        canClose = false;
        AudioManager.Instance.PlayBtnClick();
        btn_resume.DOShakeScale(0.2f, 0.3f, 10, 90, true).SetUpdate(true);
        // This runs on unscaled time because the game is still paused. The pop waits until the
        // panel is off screen.
        pauseMenu.DOLocalMoveX(-Screen.width, 0.3f).SetUpdate(true)
            .OnComplete(() =>
            {
                MSingleton<ContextManager>.Instance.Pop();
            });
    }

    public void OnRetryBtnClick()
    {
        AudioManager.Instance.PlayBtnClick();
        btn_retry.DOShakeScale(0.2f, 0.3f, 10, 90, true).SetUpdate(true);

        // Read before the pop loop below empties the stack. The cast requires the top context to
        // be a PauseMenuContext.
        GameSceneManager gsm = ((PauseMenuContext)MSingleton<ContextManager>.Instance.PeekOrNull()).gameSceneManager;

        // Time must run again so the camera fade tween, which uses scaled time, can progress.
        Time.timeScale = 1.0f;
        DOTween.To(() => { return m_cameraFade.GetFadeAlpha(); }, v => m_cameraFade.SetFadeTexAlpha(v), 1.0f, 0.3f);
        pauseMenu.DOLocalMoveX(-Screen.width, 0.3f).SetUpdate(true)
            .OnComplete(() =>
            {
                // Pops until PeekOrNull returns null. It then destroys the current player object
                // and calls gsm.OnEnter to start the level over.
                while (MSingleton<ContextManager>.Instance.PeekOrNull() != null)
                    MSingleton<ContextManager>.Instance.Pop();

                GameObject.DestroyImmediate(gsm.player.gameObject);
                gsm.OnEnter();
            });
    }

    public void OnMainMenuBtnClick()
    {
        // Restores normal time before switching scenes, because the pause set it to zero.
        Time.timeScale = 1.0f;
        AudioManager.Instance.PlayBtnClick();
        btn_mainmenu.DOShakeScale(0.2f, 0.3f, 10, 90, true).SetUpdate(true);
        MSingleton<SceneSwitcher>.Instance.ChangeScene(SceneEnum.StartScene);
        MSingleton<PlayerSelectedInfo>.Instance.showFullScreenSmallAtMainMenu = false;      
    }

    

    public void OnSettingBtnClick()
    {
        AudioManager.Instance.PlayBtnClick();
        btn_setting.DOShakeScale(0.2f, 0.3f, 10, 90, true).SetUpdate(true);
        // The options context is pushed on top of the pause context rather than replacing it.
        MSingleton<ContextManager>.Instance.Push(new OptionMenuContext());
    }
}
