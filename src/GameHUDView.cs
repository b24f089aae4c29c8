/*
 * Runs the in-game heads-up display for a flying level. OnEnter subscribes to player and
 * scene-manager events, and the handlers turn timer, speed, height, rank, elimination and score
 * callbacks into NGUI label and sprite updates; OnExit removes every one of those subscriptions.
 * OnEnter also applies the selected helmet's ring bonuses, chooses which HUD elements suit the
 * level type, and starts two coroutines that wait one frame before enabling the player and AI and
 * sliding the HUD panels in. Tutorial cards freeze play with Time.timeScale 0 and are advanced in
 * Update by a real-time one-shot timer (StartTiming) and by touch input, but only while this HUD's
 * context is on top of the ContextManager stack. In collection levels, ground-fly points build up
 * in a pending value, which is added to TotalScore when the player climbs above 100 or when the
 * score is read.
 */
using DG.Tweening;
using QuavaVan;
using System.Collections;
using UnityEngine;

public class GameHUDView : BaseView
{

    /// <summary>
    /// Inspector-assigned NGUI widgets. Most texts written to them start with NGUI colour and
    /// [b]/[i] style tags.
    /// </summary>
    public UILabel lable_Timer;
    public UILabel lable_Speed;
    public UISprite sprite_SpeedSlider;
    public UISprite sprite_HeightCursor;
    public UILabel lable_Height;
    public UILabel lable_Rank;
    public GameObject go_GFScoreCounter;
    public UILabel lable_TotalScore;
    public UILabel lable_PickUpScore;
    public UILabel lable_GroundFlyScore;
    public UILabel lable_GroundFlyMultiple;
    public UILabel lable_EliminateTip;
    public UILabel lable_EliminateMsg;
    public Joystick joystick;
    public GameObject beginner_handTarget;

    private int m_score = 0;
    /// <summary>
    /// Score and TotalScore both write lable_TotalScore, so the setter that ran last decides the
    /// number shown. OnEnter zeroes both for collection levels.
    /// </summary>
    public int Score
    {
        get { return m_score; }
        set
        {
            m_score = value;
            lable_TotalScore.text = "[00fffa][i][b]" + m_score;
        }

    }

    /// <summary>
    /// Speed value, after the 3.6 scaling in OnSpeedChangeEvent, at which the speed slider is full.
    /// </summary>
    private float maxSpeed = 600;

    private GameSceneManager m_gameSceneManager;
    /// <summary>
    /// Level kind code set in OnEnter: 0 for any other type, 1 Rank, 2 PickUpCollection, 3
    /// Eliminate, 4 TimeLimited. Update only tests for 3.
    /// </summary>
    private int m_levelType;

    public GameObject btn_pause;
    public Transform speedItem;
    public Transform rankItem;
    public Transform heightItem;

    public UILabel beginner_tips;
    public UISprite beginner_cardTips;
    /// <summary>
    /// Tutorial card texts. The [b][i] prefix is NGUI markup for bold italic.
    /// </summary>
    private string tips_joystick = "[b][i]Drag the joystick to control\nthe flight direction.";
    private string tips_accelerateRing = "[b][i]Across the red circle can be accelerated.";
    private string tips_route = "[b][i]Fly along the cue line.";
    private string tips_end = "[b][i]Reach the landing point to complete level.";
    private string tips_win = "[b][i]Let’s try a new tail.";
    private string tips_eliminat = "[b][i]One player is eliminated every eight seconds after the countdown is over.";
    private string tips_score = "[b][i]The closer you get to the ground, the higher the score you get. Cross the white circle to get the score.";
    private string tips_limitedTime = "[b][i]Pass the level within a limited time. You can get time through the yellow circle.";
    /// <summary>
    /// Read from PlayerPrefs in OnEnter. While it is 0, the first-level guide chain in Update runs
    /// and the pause button stays transparent after the entry animation.
    /// </summary>
    private int isFirstLevelBeginnerGuidComplete;
    /// <summary>
    /// Show/complete flag pairs that step the first-level guide in Update in this order: joystick,
    /// accelerate ring, route tips, end point.
    /// </summary>
    private bool show_joystickG;
    private bool complete_joystickG;
    private bool show_accelerateRingG;
    private bool complete_accelerateRingG;
    private bool show_routeG;
    private bool complete_routeG;
    private bool show_endG;
    private bool complete_endG;
    private bool complete_winG;
    /// <summary>
    /// Set one second after the matching level-type card opens. While it is set, the next touch
    /// closes that card.
    /// </summary>
    private bool show_EliminateG;
    private bool show_ScoreG;
    private bool show_LimitedTimeG;

    /// <summary>
    /// Panel rest positions recorded by EnterAnimationDelay. ExitDelay uses them to snap the panels
    /// back after they slide out.
    /// </summary>
    private Vector3 speed_originPos;
    private Vector3 pause_originPos;
    private Vector3 rank_originPos;
    private Vector3 height_originPos;

    private bool canClose = false;

    /// <summary>
    /// State of the one-shot real-time timer used by StartTiming. Only one callback can be pending,
    /// and a new StartTiming call replaces it.
    /// </summary>
    private float timer = 0f;
    private float targetTime = 0f;
    private bool isTiming = false;
    private System.Action onTimingComplete = null;

    /// <summary>
    /// Order matters here: the view is activated before base.OnEnter, and the context cast supplies
    /// the scene manager that every later step and subscription uses. A context that is not a
    /// GameHUDContext makes the cast throw InvalidCastException.
    /// </summary>
    public override void OnEnter(BaseContext context)
    {
        gameObject.SetActive(true);
        canClose = false;
        AudioManager.Instance.PlayOrContinueMusic();
        m_levelType = 0;
        base.OnEnter(context);
        GameHUDContext gameHUDContext = (GameHUDContext)context;
        m_gameSceneManager = gameHUDContext.gameSceneManager;

        // Applies each helmet ability to the player's ring collision settings. Accelerate duration
        // and ring time add the ability value to a base. Score multiplies the base and truncates,
        // so a value of 1.5 on a base of 10 gives 15. Ability types not listed here are ignored.
        HelmetAbility[] abilities = MSingleton<PlayerSelectedInfo>.Instance.SelectedHelmet.helmetAbilities;
        for (int i = 0; i < abilities.Length; ++i)
        {
            switch (abilities[i].helmetAbilityType)
            {
                case HelmetAbilityType.AddAccelerateDuration:
                    m_gameSceneManager.player.GetComponent<CharCollisionCtrl>().SetRingAccelerateDuration(abilities[i].value + Consts.AccelerateRingBaseDuration);
                    break;
                case HelmetAbilityType.AddRemainTime:
                    m_gameSceneManager.player.GetComponent<CharCollisionCtrl>().SetRingTime(abilities[i].value + Consts.TimeRingBaseTime);
                    break;
                case HelmetAbilityType.AddScore:
                    m_gameSceneManager.player.GetComponent<CharCollisionCtrl>().SetRingScore((int)(abilities[i].value * Consts.ScoreRingBaseScore));
                    break;

            }
        }

        // Both labels are shown first, and each level type then hides the one it doesn't use. A
        // level type that matches no case keeps both visible and leaves m_levelType at 0.
        lable_TotalScore.gameObject.SetActive(true);
        lable_Rank.gameObject.SetActive(true);

        switch (gameHUDContext.gameSceneManager.curLevel.levelType)
        {
            case LevelType.Rank:
                m_levelType = 1;
                // Each += here is matched by a -= in OnExit. Without that, entering the HUD again
                // would add a second subscription and every callback would run twice.
                m_gameSceneManager.OnRankListChangeEvent += OnRankChange;
                lable_TotalScore.gameObject.SetActive(false);
                break;
            case LevelType.PickUpCollection:
                m_levelType = 2;
                // Resets both score properties and the pending ground-fly points, so a restarted
                // collection level starts at zero.
                Score = 0;
                TotalScore = 0;
                m_SingleScore = 0;
                lable_Rank.gameObject.SetActive(false);

                PlayerController player = m_gameSceneManager.player;
                player.OnGFHeightChange += GroundFlyHeightChange;
                player.GetScore += GetTotalScore;
                player.GetComponent<CharCollisionCtrl>().OnScoreRingCollision += HitScoreRing;
                break;
            case LevelType.Eliminate:
                m_levelType = 3;
                m_gameSceneManager.OnRankListChangeEvent += OnRankChange;
                m_gameSceneManager.OnEliminateEvent += OnEliminateEvent;
                lable_TotalScore.gameObject.SetActive(false);
                break;
            case LevelType.TimeLimited:
                m_gameSceneManager.OnRankListChangeEvent += OnRankChange;
                m_gameSceneManager.player.GetComponent<CharCollisionCtrl>().OnTimeRingCollision += HitTimeRing;
                lable_TotalScore.gameObject.SetActive(false);
                m_levelType = 4;
                break;
        }

        // Resets the timer and message widgets that Update and the event handlers may have changed
        // during a previous run.
        lable_Timer.gameObject.SetActive(true);
        lable_Timer.color = Color.white;
        lable_Timer.GetComponent<TweenColor>().enabled = false;
        lable_EliminateMsg.gameObject.SetActive(false);
        lable_EliminateTip.gameObject.SetActive(false);
        lable_PickUpScore.gameObject.SetActive(false);
        go_GFScoreCounter.SetActive(false);

        /////joystick init////////////////
        if (MSingleton<PlayerData>.Instance.inputType == "Joystick")
        {
            // The joystick is used only when the saved input type is exactly "Joystick"; any other
            // value hides it.
            joystick.gameObject.SetActive(true);
            joystick.Init();
            joystick.IsMoveWithTouch = MSingleton<PlayerData>.Instance.isJoystickMove;
        }
        else
        {
            joystick.gameObject.SetActive(false);
        }

        // PlayerInit waits until the end of the frame before enabling the player. Player events
        // therefore start arriving only after this method has finished setting up the labels.
        StartCoroutine(PlayerInit(context));

        // Every tutorial widget starts hidden, and the Show*Guide call below reveals only the ones
        // it needs.
        isFirstLevelBeginnerGuidComplete = PlayerPrefs.GetInt("isFirstLevelBeginnerGuidComplete", 0);
        fullScreenMask.gameObject.SetActive(false);
        beginner_handTarget.SetActive(false);
        beginner_tips.gameObject.SetActive(false);
        beginner_cardTips.gameObject.SetActive(false);

        // Resets the guide flags, then opens at most one guide. The first-level guide takes
        // priority; otherwise a level-type card is shown only if its PlayerPrefs flag is still 0.
        InitbeginnedGuide();
        int eliminateGuideComplete = PlayerPrefs.GetInt("isEliminateBeginnerGuideComplete", 0);
        int scoreGuideComplete = PlayerPrefs.GetInt("isScoreCollectionBeginnerGuideComplete", 0);
        int limitedGuideComplete = PlayerPrefs.GetInt("isLimitedTimeBeginnerGuideComplete", 0);
        if (isFirstLevelBeginnerGuidComplete == 0)
            ShowJoystickGuide();
        else if (eliminateGuideComplete == 0 && m_gameSceneManager.curLevel.levelType == LevelType.Eliminate)
            ShowEliminateGuide();
        else if (scoreGuideComplete == 0 && m_gameSceneManager.curLevel.levelType == LevelType.PickUpCollection)
            ShowScoreGuide();
        else if (limitedGuideComplete == 0 && m_gameSceneManager.curLevel.levelType == LevelType.TimeLimited)
            ShowLimitedTimeGuide();

        // Started last; after its one-frame wait it reads the isFirstLevelBeginnerGuidComplete
        // value loaded above to decide the pause button's alpha.
        StartCoroutine(EnterAnimationDelay());
    }
    /// <summary>
    /// Hides the four panels for the first frame, then makes them visible and records their rest
    /// positions. Each panel is then shifted by the absolute value of its anchor offset and tweened
    /// back over 0.5 s. For example, a bottom anchor offset of -80 starts the speed panel 80 units
    /// above its rest position. The height panel moves along x using its left anchor instead.
    /// </summary>
    private IEnumerator EnterAnimationDelay()
    {
        speedItem.GetComponent<UIWidget>().alpha = 0;
        btn_pause.GetComponent<UIWidget>().alpha = 0;
        rankItem.GetComponent<UIWidget>().alpha = 0;
        heightItem.GetComponent<UIWidget>().alpha = 0;
        yield return new WaitForEndOfFrame();
        speedItem.GetComponent<UIWidget>().alpha = 1;
        // During the first-level guide the pause button stays transparent, and ShowJoystickGuide
        // also deactivates it.
        if (isFirstLevelBeginnerGuidComplete == 0)
            btn_pause.GetComponent<UIWidget>().alpha = 0;
        else
            btn_pause.GetComponent<UIWidget>().alpha = 1;
        rankItem.GetComponent<UIWidget>().alpha = 1;
        heightItem.GetComponent<UIWidget>().alpha = 1;

        float offset_01 = speedItem.GetComponent<UIWidget>().bottomAnchor.absolute;
        speed_originPos = speedItem.localPosition;
        Vector3 targetPos_01 = speedItem.localPosition;
        Vector3 startPos_01 = speedItem.localPosition + new Vector3(0, Mathf.Abs(offset_01), 0);
        // MoveRect shifts the widget by the given delta from its current position, here 0 in x and
        // |offset| in y.
        NGUIMath.MoveRect(speedItem.GetComponent<UIRect>(), startPos_01.x - speedItem.localPosition.x, startPos_01.y - speedItem.localPosition.y);
        TweenPosition.Begin(speedItem.gameObject, 0.5f, targetPos_01);

        float offset_02 = btn_pause.GetComponent<UIWidget>().bottomAnchor.absolute;
        pause_originPos = btn_pause.transform.localPosition;
        Vector3 targetPos_02 = pause_originPos;
        Vector3 startPos_02 = btn_pause.transform.localPosition + new Vector3(0, Mathf.Abs(offset_02), 0);
        NGUIMath.MoveRect(btn_pause.GetComponent<UIRect>(), startPos_02.x - btn_pause.transform.localPosition.x, startPos_02.y - btn_pause.transform.localPosition.y);
        TweenPosition.Begin(btn_pause.gameObject, 0.5f, targetPos_02);

        float offset_03 = rankItem.GetComponent<UIWidget>().bottomAnchor.absolute;
        rank_originPos = rankItem.localPosition;
        Vector3 targetPos_03 = rank_originPos;
        Vector3 startPos_03 = rankItem.localPosition + new Vector3(0, Mathf.Abs(offset_03), 0);
        NGUIMath.MoveRect(rankItem.GetComponent<UIRect>(), startPos_03.x - rankItem.localPosition.x, startPos_03.y - rankItem.localPosition.y);
        TweenPosition.Begin(rankItem.gameObject, 0.5f, targetPos_03);

        float offset_04 = heightItem.GetComponent<UIWidget>().leftAnchor.absolute;
        height_originPos = heightItem.localPosition;
        Vector3 targetPos_04 = height_originPos;
        Vector3 startPos_04 = heightItem.localPosition + new Vector3(Mathf.Abs(offset_04), 0, 0);
        NGUIMath.MoveRect(heightItem.GetComponent<UIRect>(), startPos_04.x - heightItem.localPosition.x, startPos_04.y - heightItem.localPosition.y);
        TweenPosition.Begin(heightItem.gameObject, 0.5f, targetPos_04);

    }
    /// <summary>
    /// complete_endG starts true, which keeps the end-card dismissal branch in Update off until
    /// ShowEndGuide's timer clears it. Clearing the timer here also drops any callback left from a
    /// previous run.
    /// </summary>
    private void InitbeginnedGuide()
    {
        show_joystickG = false;
        complete_joystickG = false;
        show_accelerateRingG = false;
        complete_accelerateRingG = false;
        show_routeG = false;
        complete_routeG = false;
        show_endG = false;
        complete_endG = true;
        complete_winG = false;
        timer = 0f;
        targetTime = 0f;
        isTiming = false;
        onTimingComplete = null;
        show_EliminateG = false;
        show_ScoreG = false;
        show_LimitedTimeG = false;
    }
    /// <summary>
    /// Freezes play with timeScale 0 and raises the card and its label above fullScreenMask using
    /// depth offsets of +1 and +2. The DOTween scale uses SetUpdate(true), so it animates despite
    /// the frozen time scale. A touch can close the card only after show_EliminateG is set, one
    /// real-time second later.
    /// </summary>
    private void ShowEliminateGuide()
    {

        MSingleton<FlurryAnalysis>.Instance.TutorialShowEvent("17");
        Time.timeScale = 0f;
        fullScreenMask.gameObject.SetActive(true);

        beginner_cardTips.gameObject.SetActive(true);
        beginner_cardTips.spriteName = "type_eliminate";
        UILabel label = beginner_cardTips.transform.GetChild(0).GetComponent<UILabel>();
        label.text = tips_eliminat;
        beginner_cardTips.depth = fullScreenMask.depth + 1;
        label.depth = fullScreenMask.depth + 2;
        label.transform.GetChild(0).GetComponent<UIWidget>().depth = fullScreenMask.depth + 1;
        label.transform.DOScale(Vector3.one, 0.5f).SetUpdate(true);
        StartTiming(1f, () =>
        {
            show_EliminateG = true;
        });
    }
    /// <summary>
    /// Same card flow as ShowEliminateGuide, using the score sprite and font size 19 for this text.
    /// Update closes the card on a touch once show_ScoreG is set.
    /// </summary>
    private void ShowScoreGuide()
    {
        MSingleton<FlurryAnalysis>.Instance.TutorialShowEvent("16");
        Time.timeScale = 0f;
        fullScreenMask.gameObject.SetActive(true);

        beginner_cardTips.gameObject.SetActive(true);
        beginner_cardTips.spriteName = "type_score";

        UILabel label = beginner_cardTips.transform.GetChild(0).GetComponent<UILabel>();
        label.fontSize = 19;
        label.text = tips_score;
        beginner_cardTips.depth = fullScreenMask.depth + 1;
        label.depth = fullScreenMask.depth + 2;
        label.transform.GetChild(0).GetComponent<UIWidget>().depth = fullScreenMask.depth + 1;
        label.transform.DOScale(Vector3.one, 0.5f).SetUpdate(true);
        StartTiming(1f, () =>
        {
            show_ScoreG = true;
        });
    }
    /// <summary>
    /// Same card flow, using the time-limited sprite. Update closes the card on a touch once
    /// show_LimitedTimeG is set.
    /// </summary>
    private void ShowLimitedTimeGuide()
    {
        MSingleton<FlurryAnalysis>.Instance.TutorialShowEvent("15");
        Time.timeScale = 0;
        fullScreenMask.gameObject.SetActive(true);

        beginner_cardTips.gameObject.SetActive(true);
        beginner_cardTips.spriteName = "type_timelimited";
        UILabel label = beginner_cardTips.transform.GetChild(0).GetComponent<UILabel>();
        label.text = tips_limitedTime;
        label.fontSize = 19;
        beginner_cardTips.depth = fullScreenMask.depth + 1;
        label.depth = fullScreenMask.depth + 2;
        label.transform.GetChild(0).GetComponent<UIWidget>().depth = fullScreenMask.depth + 1;
        label.transform.DOScale(Vector3.one, 0.5f).SetUpdate(true);
        StartTiming(1f, () =>
        {
            show_LimitedTimeG = true;
        });

    }
    /// <summary>
    /// Unlike the card guides, this raises the joystick itself above the mask (depths +1 to +3 for
    /// widget, bg and thumb) so it can still be dragged while play is frozen. It also removes the
    /// pause button. Setting show_joystickG after one second lets Update finish this step when the
    /// joystick is dragged.
    /// </summary>
    private void ShowJoystickGuide()
    {
        MSingleton<FlurryAnalysis>.Instance.TutorialShowEvent("05");
        Time.timeScale = 0;
        fullScreenMask.gameObject.SetActive(true);
        StartCoroutine(BeginnerHandDelay());

        beginner_tips.gameObject.SetActive(true);
        joystick.GetComponent<UIWidget>().depth = fullScreenMask.depth + 1;
        joystick.bg.depth = fullScreenMask.depth + 2;
        joystick.thumb.depth = fullScreenMask.depth + 3;
        btn_pause.gameObject.SetActive(false);
        beginner_tips.text = tips_joystick;
        beginner_tips.depth = fullScreenMask.depth + 2;
        beginner_tips.transform.GetChild(0).GetComponent<UIWidget>().depth = fullScreenMask.depth + 1;
        beginner_tips.transform.localScale = Vector3.zero;
        beginner_tips.transform.DOScale(Vector3.one, 1f).SetEase(Ease.OutQuint).SetUpdate(true);
        StartTiming(1f, () =>
        {
            show_joystickG = true;
        });

    }
    /// <summary>
    /// Waits until the end of the frame before reading the joystick's position and size. It then
    /// sets the hand tween to move from (w/2, h/2) to (w/2, -h/2) relative to the joystick. Integer
    /// division applies: a 201x150 widget gives offsets of 100 and ±75.
    /// </summary>
    private IEnumerator BeginnerHandDelay()
    {
        yield return new WaitForEndOfFrame();

        Vector3 joystickPos = joystick.transform.localPosition;
        int w = joystick.GetComponent<UIWidget>().width;
        int h = joystick.GetComponent<UIWidget>().height;
        beginner_handTarget.GetComponent<TweenPosition>().from = joystickPos + new Vector3(w / 2, h / 2, 0);
        beginner_handTarget.GetComponent<TweenPosition>().to = joystickPos + new Vector3(w / 2, -h / 2, 0);
        beginner_handTarget.SetActive(true);
    }
    /// <summary>
    /// Opened by the StartTiming callback three seconds after the joystick step, with the label
    /// scaled up from zero. Update closes it on the next touch once show_accelerateRingG is set,
    /// then sets complete_accelerateRingG, which starts the route tips.
    /// </summary>
    private void ShowAccelerateRingGuide()
    {
        MSingleton<FlurryAnalysis>.Instance.TutorialShowEvent("06");
        Time.timeScale = 0;
        fullScreenMask.gameObject.SetActive(true);

        beginner_cardTips.gameObject.SetActive(true);
        beginner_cardTips.spriteName = "type_accelerate";
        UILabel label = beginner_cardTips.transform.GetChild(0).GetComponent<UILabel>();
        label.fontSize = 17;
        label.text = tips_accelerateRing;
        beginner_cardTips.depth = fullScreenMask.depth + 1;
        label.depth = fullScreenMask.depth + 2;
        label.transform.GetChild(0).GetComponent<UIWidget>().depth = fullScreenMask.depth + 1;
        label.transform.localScale = Vector3.zero;
        label.transform.DOScale(Vector3.one, 0.5f).SetUpdate(true);
        StartTiming(1f, () =>
        {
            show_accelerateRingG = true;
        });

    }
    /// <summary>
    /// show_endG is set at once so that Update's distance check does not call this again on the
    /// next frame. complete_endG is cleared one second later, which opens the touch-to-close
    /// branch.
    /// </summary>
    private void ShowEndGuide()
    {
        MSingleton<FlurryAnalysis>.Instance.TutorialShowEvent("08");
        Time.timeScale = 0;
        show_endG = true;
        fullScreenMask.gameObject.SetActive(true);

        beginner_cardTips.gameObject.SetActive(true);
        beginner_cardTips.spriteName = "End";
        UILabel label = beginner_cardTips.transform.GetChild(0).GetComponent<UILabel>();
        label.text = tips_end;
        label.fontSize = 19;
        beginner_cardTips.depth = fullScreenMask.depth + 1;
        label.depth = fullScreenMask.depth + 2;
        label.transform.GetChild(0).GetComponent<UIWidget>().depth = fullScreenMask.depth + 1;

        StartTiming(1f, () =>
        {
            complete_endG = false;
        });

    }
    /// <summary>
    /// Runs one frame after OnEnter. It turns on physics, the collision helper and the controller,
    /// subscribes the HUD handlers, and resets the player to the level spawn point. Each wingman AI
    /// is then reset with the level's entry at the same index, so curLevel.wingmanAIs must hold at
    /// least as many entries as the scene manager's list.
    /// </summary>
    private IEnumerator PlayerInit(BaseContext context)
    {
        yield return new WaitForEndOfFrame();

        m_gameSceneManager.player.rigidbody.isKinematic = false;
        m_gameSceneManager.player.GetComponent<DontGoThroughThings>().enabled = true;
        m_gameSceneManager.player.enabled = true;
        m_gameSceneManager.player.OnTimerChange += OnTimeChangeEvent;
        m_gameSceneManager.player.OnHeightChangeEvent += OnHeightChangeEvent;
        m_gameSceneManager.player.OnSpeedChangeEvent += OnSpeedChangeEvent;

        m_gameSceneManager.player.transform.GetChild(0).GetComponent<RoleAnim_GameController>().Start_FlyingSM(0);////开始角色模仿器 飞行
        m_gameSceneManager.player.RestPlayer(m_gameSceneManager.curLevel.playerSpawnPoint, m_gameSceneManager.checkpointsArray, m_gameSceneManager.curLevel);


        m_gameSceneManager.playerLeftFootTrail.SetActive(true);
        m_gameSceneManager.playerRightFootTrail.SetActive(true);

        for (int i = 0; i < m_gameSceneManager.wingmanAIs.Count; ++i)
        {
            m_gameSceneManager.wingmanAIs[i].gameObject.SetActive(true);///随机角色的出现与飞行

            m_gameSceneManager.wingmanAIs[i].transform.GetChild(0).GetComponent<RoleAnim_GameController>().Transition_MainSM_PoseState();///模仿器
            m_gameSceneManager.wingmanAIs[i].RestWingmanAI(m_gameSceneManager.curLevel.wingmanAIs[i].aiWaypoints,
                m_gameSceneManager.curLevel.wingmanAIs[i].spawnPoint, m_gameSceneManager.player.transform, m_gameSceneManager.checkpointsArray, m_gameSceneManager.curLevel,
                m_gameSceneManager.curLevel.wingmanAIs[i].maxNormalPower, m_gameSceneManager.curLevel.wingmanAIs[i].maxDivingPower);
        }
        // Camera follow is enabled here and again in OnResume, and disabled in OnPause.
        Camera.main.GetComponent<FollowTrackingCamera>().enabled = true;
        Camera.main.GetComponent<FollowTrackingCamera>().cameraState = CameraState.Normal;
        Camera.main.GetComponent<FollowTrackingCamera>().m_player = m_gameSceneManager.player;


        //terrain env
        if (MSingleton<PlayerSelectedInfo>.Instance.SelectedTerrain.terrainName == "Volcano")
        {
            // Terrain names other than these three add no camera effect.
            Camera.main.transform.GetComponent<CameraEffectCtrl>().GenerateVolcanoSpark();
        }
        else if (MSingleton<PlayerSelectedInfo>.Instance.SelectedTerrain.terrainName == "SnowMountain")
        {
            Camera.main.transform.GetComponent<CameraEffectCtrl>().GenerateSnowSpark();
        }
        else if (MSingleton<PlayerSelectedInfo>.Instance.SelectedTerrain.terrainName == "GreenMountain")
        {
            Camera.main.transform.GetComponent<CameraEffectCtrl>().GenerateGreenSpark();
        }
    }
    /// <summary>
    /// Removes every handler that any level type could have added. Removing a handler that was
    /// never added has no effect for ordinary C# events, so no level-type check is needed.
    /// </summary>
    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        PlayerController player = m_gameSceneManager.player;
        player.OnTimerChange -= OnTimeChangeEvent;
        player.OnHeightChangeEvent -= OnHeightChangeEvent;
        player.OnSpeedChangeEvent -= OnSpeedChangeEvent;
        player.OnGFHeightChange -= GroundFlyHeightChange;
        player.GetScore -= GetTotalScore;
        player.GetComponent<CharCollisionCtrl>().OnScoreRingCollision -= HitScoreRing;
        player.GetComponent<CharCollisionCtrl>().OnTimeRingCollision -= HitTimeRing;
        m_gameSceneManager.OnRankListChangeEvent -= OnRankChange;
        m_gameSceneManager.OnEliminateEvent -= OnEliminateEvent;
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Reverse of the entry slide: each panel tweens away by its anchor offset over 0.5 s, and
    /// ExitDelay restores the positions once the tweens have run.
    /// </summary>
    private void ExitAnimation()
    {
        float offset_01 = speedItem.GetComponent<UIWidget>().bottomAnchor.absolute;
        Vector3 startPos_01 = speedItem.localPosition + new Vector3(0, Mathf.Abs(offset_01), 0);
        TweenPosition.Begin(speedItem.gameObject, 0.5f, startPos_01);

        float offset_02 = btn_pause.GetComponent<UIWidget>().bottomAnchor.absolute;
        Vector3 startPos_02 = btn_pause.transform.localPosition + new Vector3(0, Mathf.Abs(offset_02), 0);
        TweenPosition.Begin(btn_pause.gameObject, 0.5f, startPos_02);

        float offset_03 = rankItem.GetComponent<UIWidget>().bottomAnchor.absolute;
        Vector3 startPos_03 = rankItem.localPosition + new Vector3(0, Mathf.Abs(offset_03), 0);
        TweenPosition.Begin(rankItem.gameObject, 0.5f, startPos_03);

        float offset_04 = heightItem.GetComponent<UIWidget>().leftAnchor.absolute;
        Vector3 startPos_04 = heightItem.localPosition + new Vector3(Mathf.Abs(offset_04), 0, 0);
        TweenPosition.Begin(heightItem.gameObject, 0.5f, startPos_04);
        StartCoroutine(ExitDelay(0.5f));

    }
    /// <summary>
    /// Waits in scaled time, so with timeScale 0 it does not resume until time runs again. The view
    /// is deactivated before the panels are snapped back, so the move is not seen. Each MoveRect
    /// gets the delta from the current position to the saved one.
    /// </summary>
    private IEnumerator ExitDelay(float t)
    {
        yield return new WaitForSeconds(t);
        gameObject.SetActive(false);

        NGUIMath.MoveRect(speedItem.GetComponent<UIRect>(), speed_originPos.x - speedItem.localPosition.x, speed_originPos.y - speedItem.localPosition.y);
        NGUIMath.MoveRect(btn_pause.GetComponent<UIRect>(), pause_originPos.x - btn_pause.transform.localPosition.x, pause_originPos.y - btn_pause.transform.localPosition.y);
        NGUIMath.MoveRect(rankItem.GetComponent<UIRect>(), rank_originPos.x - rankItem.localPosition.x, rank_originPos.y - rankItem.localPosition.y);
        NGUIMath.MoveRect(heightItem.GetComponent<UIRect>(), height_originPos.x - heightItem.localPosition.x, height_originPos.y - heightItem.localPosition.y);
    }
    /// <summary>
    /// Stops camera follow and player control, using the scene manager from the passed context
    /// rather than the stored one.
    /// </summary>
    public override void OnPause(BaseContext context)
    {
        base.OnPause(context);
        Camera.main.GetComponent<FollowTrackingCamera>().enabled = false;
        GameHUDContext gameHUDContext = (GameHUDContext)context;
        gameHUDContext.gameSceneManager.player.controlled = false;
    }

    /// <summary>
    /// Rereads the joystick touch-follow and vertical axis settings from current player data on
    /// every resume, so values changed while paused take effect.
    /// </summary>
    public override void OnResume(BaseContext context)
    {
        base.OnResume(context);
        GameHUDContext gameHUDContext = (GameHUDContext)context;
        gameHUDContext.gameSceneManager.player.controlled = true;
        Camera.main.GetComponent<FollowTrackingCamera>().enabled = true;
        joystick.IsMoveWithTouch = MSingleton<PlayerData>.Instance.isJoystickMove;
        m_gameSceneManager.player.SetVerticalAxisOption();
    }

    /// <summary>
    /// Rounds up to whole seconds, so 65.2 shows 01:06 and 0.1 shows 00:01. Minutes are not capped:
    /// 6000 seconds shows 100:00.
    /// </summary>
    public void OnTimeChangeEvent(float time)
    {
        int curSecond = Mathf.CeilToInt(time);
        int minute = curSecond / 60;
        int second = curSecond % 60;
        lable_Timer.text = "[b][i]" + string.Format("{0:D2}:{1:D2}", minute, second);
    }
    /// <summary>
    /// The label and slider both use speed multiplied by 3.6. A speed of 50 shows 180 and fills the
    /// slider to 180/600 = 0.3. Any speed of about 166.7 or more fills the slider completely.
    /// </summary>
    public void OnSpeedChangeEvent(float speed)
    {
        lable_Speed.text = "[b][i]" + Mathf.Round(speed * 3.6f).ToString();
        sprite_SpeedSlider.fillAmount = Mathf.Clamp((speed * 3.6f) / maxSpeed, 0f, 1f);
    }

    /// <summary>
    /// Maps height linearly onto the label's y as -140 + height/640*244, clamped to the range
    /// -140..120. Height 320 gives y -18, height 0 gives -140, and 1000 would give 241 but clamps
    /// to 120. Above 160 the text uses one colour and arrow sprite, and at or below 160 the other.
    /// The sprite is swapped only when it currently holds the opposite arrow.
    /// </summary>
    public void OnHeightChangeEvent(float height)
    {
        lable_Height.transform.localPosition = new Vector3(0, Mathf.Clamp((-140f + (height / 640f) * 244f), -140f, 120f), 0);

        if (height > 160f)
        {
            lable_Height.text = "[00fffa][i]" + Mathf.Round(height).ToString() + " M";
            if (sprite_HeightCursor.spriteName == "icon_arrow3")
                sprite_HeightCursor.spriteName = "icon_arrow2";
        }
        else
        {
            lable_Height.text = "[bf0094][i]" + Mathf.Round(height).ToString() + " M";
            if (sprite_HeightCursor.spriteName == "icon_arrow2")
                sprite_HeightCursor.spriteName = "icon_arrow3";
        }
    }

    /// <summary>
    /// Requires timeScale to be exactly 1, so presses are ignored while a guide card has play
    /// frozen. Pushing PauseMenuContext makes it the top context, which stops the guide logic in
    /// Update from acting.
    /// </summary>
    public void OnPauseBtnClick()
    {
        if (btn_pause.active && Time.timeScale == 1)
        {
            AudioManager.Instance.PlayBtnClick();
            btn_pause.transform.DOShakeScale(0.2f, 0.3f, 10, 90, true);
            MSingleton<ContextManager>.Instance.Push(new PauseMenuContext(m_gameSceneManager));
        }
    }

    /// <summary>
    /// Pops the current top context first, so the fail menu replaces it rather than stacking on top
    /// of it.
    /// </summary>
    public void OnPlayerDeath()
    {
        MSingleton<ContextManager>.Instance.Pop();
        MSingleton<ContextManager>.Instance.Push(new FailMenuContext(m_gameSceneManager));

    }

    public void OnRankChange(string rank)
    {
        lable_Rank.text = "[00fffa][i][b]" + rank;
    }

    /// <summary>
    /// Adds through the Score setter so the label refreshes. The default increment is 1.
    /// </summary>
    public void OnScoreAnimationComplete(int x = 1)
    {
        Score += x;
    }

    /// <summary>
    /// Each call starts its own coroutine that shows the message for two seconds of scaled game
    /// time and then hides the label.
    /// </summary>
    public void OnEliminateEvent(string eliminateName)
    {
        StartCoroutine(ShowEliminateMsg(eliminateName));
    }

    IEnumerator ShowEliminateMsg(string name)
    {
        lable_EliminateMsg.gameObject.SetActive(true);
        lable_EliminateMsg.text = "[b][i]" + name + " has been eliminated!";
        yield return new WaitForSeconds(2f);
        lable_EliminateMsg.gameObject.SetActive(false);

    }

    /// <summary>
    /// show_routeG is set before the first wait because Update would otherwise start this coroutine
    /// on every frame; this way it starts once. The waits use scaled time: the tip appears after
    /// two seconds and stays for two more. complete_routeG is set only when the shrink tween
    /// finishes, which unlocks the end-point check.
    /// </summary>
    private IEnumerator ShowRouteTips()
    {
        show_routeG = true;
        yield return new WaitForSeconds(2f);
        beginner_tips.gameObject.SetActive(true);
        beginner_tips.transform.localScale = Vector3.zero;
        beginner_tips.transform.DOScale(Vector3.one, 0.3f).SetUpdate(true);
        MSingleton<FlurryAnalysis>.Instance.TutorialShowEvent("07");
        beginner_tips.text = tips_route;
        yield return new WaitForSeconds(2f);
        MSingleton<FlurryAnalysis>.Instance.TutorialCompleteEvent("07");
        (beginner_tips.transform.DOScale(Vector3.zero, 0.3f).SetUpdate(true)).OnComplete(() =>
        {
            beginner_tips.gameObject.SetActive(false);
            complete_routeG = true;
        });
    }
    /// <summary>
    /// Uses Time.realtimeSinceStartup rather than scaled time, so the delay still elapses while
    /// timeScale is 0. A second call before the first finishes replaces its target time and
    /// callback.
    /// </summary>
    private void StartTiming(float delay, System.Action callback)
    {
        timer = Time.realtimeSinceStartup;
        targetTime = timer + delay;
        isTiming = true;
        onTimingComplete = callback;
    }
    /// <summary>
    /// Each frame this runs the pending timer, then the first-level guide chain, the level-type
    /// cards, the eliminate countdown tip, and the finish and death cleanup.
    /// </summary>
    private void Update()
    {
        if (isTiming)
        {
            timer = Time.realtimeSinceStartup;
            if (timer >= targetTime)
            {
                // isTiming is cleared before the callback runs. A callback that calls StartTiming
                // itself, as the joystick step does, therefore leaves its new timer active.
                isTiming = false;
                if (onTimingComplete != null)
                    onTimingComplete();
            }
        }

        // Guide steps advance only while the HUD context is on top, so touches in a pause menu
        // don't close cards. The else-if chain handles one step per frame.
        if (isFirstLevelBeginnerGuidComplete == 0 && MSingleton<ContextManager>.Instance.PeekOrNull() is GameHUDContext)
        {
            if (show_joystickG && !complete_joystickG)
            {
                // The step completes on the first real drag, meaning the joystick is held with a
                // non-zero axis. Setting the joystick depths just above fullScreenWidget undoes
                // the raise done in ShowJoystickGuide.
                if (joystick.IsHolding && joystick.JoystickAxis != Vector2.zero)
                {
                    Time.timeScale = 1;
                    complete_joystickG = true;
                    beginner_handTarget.SetActive(false);
                    fullScreenMask.gameObject.SetActive(false);
                    beginner_tips.gameObject.SetActive(false);
                    joystick.GetComponent<UIWidget>().depth = fullScreenWidget.depth + 1;
                    joystick.bg.depth = fullScreenWidget.depth + 2;
                    joystick.thumb.depth = fullScreenWidget.depth + 3;
                    MSingleton<FlurryAnalysis>.Instance.TutorialCompleteEvent("05");
                    StartTiming(3f, () =>
                    {
                        ShowAccelerateRingGuide();
                    });
                }
            }
            else if (complete_joystickG && show_accelerateRingG)
            {
                // Any touch closes the card. show_accelerateRingG is cleared so that this branch
                // runs only once.
                if (Input.touchCount != 0)
                {
                    MSingleton<FlurryAnalysis>.Instance.TutorialCompleteEvent("06");
                    Time.timeScale = 1;
                    show_accelerateRingG = false;
                    fullScreenMask.gameObject.SetActive(false);
                    beginner_cardTips.gameObject.SetActive(false);
                    complete_accelerateRingG = true;
                }

            }
            else if (complete_accelerateRingG && !show_routeG)
            {
                // This branch is reached every frame until ShowRouteTips sets show_routeG at its
                // start, so the coroutine starts only once.
                StartCoroutine(ShowRouteTips());
            }
            else if (complete_routeG && !show_endG)
            {
                // The end card appears once the player is within 500 units of the level's end
                // point.
                if (Vector3.Distance(m_gameSceneManager.player.transform.position, m_gameSceneManager.curLevel.endPoint.position) <= 500f)
                {
                    ShowEndGuide();
                }
            }
            else if (show_endG && !complete_endG && Input.touchCount != 0)
            {
                // Reached only after ShowEndGuide's timer has cleared complete_endG. Setting it
                // true again closes this branch.
                MSingleton<FlurryAnalysis>.Instance.TutorialCompleteEvent("08");
                Time.timeScale = 1;
                fullScreenMask.gameObject.SetActive(false);
                beginner_cardTips.gameObject.SetActive(false);
                complete_endG = true;


            }
        }

        if (MSingleton<ContextManager>.Instance.PeekOrNull() is GameHUDContext)
        {
            // Level-type cards are checked in a fixed order. OnEnter opens at most one of these
            // guides, so at most one flag is set.
            if (show_EliminateG)
            {
                if (Input.touchCount != 0)
                {
                    MSingleton<FlurryAnalysis>.Instance.TutorialCompleteEvent("17");
                    Time.timeScale = 1;

                    fullScreenMask.gameObject.SetActive(false);
                    beginner_cardTips.gameObject.SetActive(false);
                    show_EliminateG = false;

                }
            }
            else if (show_ScoreG)
            {
                if (Input.touchCount != 0)
                {
                    MSingleton<FlurryAnalysis>.Instance.TutorialCompleteEvent("16");
                    Time.timeScale = 1;
                    fullScreenMask.gameObject.SetActive(false);
                    beginner_cardTips.gameObject.SetActive(false);
                    show_ScoreG = false;
                }
            }
            else if (show_LimitedTimeG)
            {
                if (Input.touchCount != 0)
                {
                    MSingleton<FlurryAnalysis>.Instance.TutorialCompleteEvent("15");
                    Time.timeScale = 1;
                    fullScreenMask.gameObject.SetActive(false);
                    beginner_cardTips.gameObject.SetActive(false);
                    show_LimitedTimeG = false;
                }
            }
        }
        // Eliminate-level countdown feedback based on player.Timer. Below 2 the tip is hidden.
        // From 2 to just under 5, the timer label's colour tween runs and the tip is shown. At 5
        // or more the colour tween is stopped.
        if (m_levelType == 3 && !m_gameSceneManager.player.finished)
        {
            if (m_gameSceneManager.player.Timer < 2f)
            {
                lable_EliminateTip.gameObject.SetActive(false);
            }
            else if (m_gameSceneManager.player.Timer < 5f)
            {
                if (!lable_Timer.GetComponent<TweenColor>().enabled)
                {
                    lable_Timer.GetComponent<TweenColor>().enabled = true;
                }
                // The text is set only when the tip becomes visible, so remainCount is read once
                // per countdown window. For example, 2 gives "2nd", 3 gives "3rd" and 4 gives
                // "4th". A count below 1 shows the tip with whatever text it already held.
                if (!lable_EliminateTip.gameObject.active)
                {//描述排名
                    lable_EliminateTip.gameObject.SetActive(true);
                    int remainCount = m_gameSceneManager.remainCharacterCount;
                    string nth = string.Empty;
                    if (remainCount >= 1)
                    {
                        if (remainCount == 2)
                        {
                            nth = "2nd";
                        }
                        else if (remainCount == 3)
                        {
                            nth = "3rd";
                        }
                        else
                        {
                            nth = remainCount + "th";
                        }
                        nth += " is about to be eliminated";
                        lable_EliminateTip.text = "[b][i]" + nth;
                    }
                }
            }
            else if (lable_Timer.GetComponent<TweenColor>().enabled)
            {
                lable_Timer.GetComponent<TweenColor>().enabled = false;
            }
        }
        // Once the player finishes, the timer label is hidden until the HUD is entered again.
        if (m_gameSceneManager.player.finished && lable_Timer.gameObject.active)
        {
            lable_Timer.gameObject.active = false;
        }

        // Once the player has died, the ground-fly score label's scale tween is switched off.
        if (m_gameSceneManager.player.death && lable_GroundFlyScore.GetComponent<TweenScale>().enabled)
        {
            lable_GroundFlyScore.GetComponent<TweenScale>().enabled = false;
        }





    }
    /// <summary>
    /// Ground-fly scoring state: points added per call before the multiplier, the current
    /// multiplier (1, 2 or 4), points pending for the current low flight, and the banked total.
    /// </summary>
    int m_GF_ScoreIncrement = 1;
    int m_GF_Multiple = 1;
    int m_SingleScore = 0;
    int m_TotalScore = 0;

    /// <summary>
    /// 收集关卡
    /// </summary>
    private int TotalScore
    {
        // The setter refreshes the same label that Score uses, with the same colour and style
        // prefix.
        get { return m_TotalScore; }
        set
        {
            m_TotalScore = value;
            lable_TotalScore.text = "[00fffa][i][b]" + m_TotalScore.ToString();
        }
    }
    /// <summary>
    /// Above height 100 the low flight ends: the counter shrinks away if it is shown, and pending
    /// points are added to TotalScore. At or below 100, each call adds 1 times the band multiplier:
    /// x1 for (70,100], x2 for (20,70] and x4 for [0,20]. A negative height keeps the previous
    /// multiplier. The counter appears only once pending points reach 100; for example, 25 calls at
    /// height 10 give 100.
    /// </summary>
    public void GroundFlyHeightChange(float height)
    {
        if (height > 100f)
        {
            if (go_GFScoreCounter.active)
            {
                go_GFScoreCounter.transform.DOScale(Vector3.zero, 0.3f).OnComplete(delegate
                    {
                        go_GFScoreCounter.SetActive(false);
                    }
                );
            }
            if (m_SingleScore > 0)
            {
                TotalScore += m_SingleScore;
                m_SingleScore = 0;
            }
            return;
        }

        // callDoScale is true only when the multiplier moves to a new band, so the X label pulses
        // on a change rather than on every call.
        bool callDoScale = false;
        if (height <= 100f && height > 70f)
        {
            if (m_GF_Multiple == 1)
                callDoScale = false;
            else
                callDoScale = true;

            m_GF_Multiple = 1;
        }
        else if (height <= 70f && height > 20f)
        {

            if (m_GF_Multiple == 2)
                callDoScale = false;
            else
                callDoScale = true;

            m_GF_Multiple = 2;
        }
        else if (height <= 20f && height >= 0f)
        {

            if (m_GF_Multiple == 4)
                callDoScale = false;
            else
                callDoScale = true;

            m_GF_Multiple = 4;
        }

        m_SingleScore += m_GF_ScoreIncrement * m_GF_Multiple;

        // When 100 is first reached, the whole counter pops in and then the multiplier pulses.
        // Later band changes pulse only the multiplier. From then on both texts update on every
        // call.
        if (m_SingleScore >= 100)
        {
            if (!go_GFScoreCounter.active)
            {
                go_GFScoreCounter.SetActive(true);
                go_GFScoreCounter.transform.localScale = Vector3.zero;

                go_GFScoreCounter.transform.DOScale(Vector3.one, 0.2f).OnComplete(delegate
                        {
                            lable_GroundFlyMultiple.transform.localScale = Vector3.one * 1.5f;
                            lable_GroundFlyMultiple.transform.DOScale(Vector3.one, 0.3f);
                        }
                );

            }
            else if (callDoScale)
            {
                lable_GroundFlyMultiple.transform.localScale = Vector3.one * 1.5f;
                lable_GroundFlyMultiple.transform.DOScale(Vector3.one, 0.2f);
            }

            lable_GroundFlyMultiple.text = "[00fffa][b][i]X" + m_GF_Multiple;
            lable_GroundFlyScore.text = "[00fffa][b][i]+" + m_SingleScore.ToString();
        }

    }
    /// <summary>
    /// Adds pending ground-fly points to the total before returning, so a score read mid-flight
    /// includes them. It is subscribed to player.GetScore in collection levels.
    /// </summary>
    public int GetTotalScore()
    {
        if (m_SingleScore > 0)
        {
            TotalScore += m_SingleScore;
            m_SingleScore = 0;
        }
        return TotalScore;
    }
    /// <summary>
    /// Shows "+score" with the pop animation and adds the ring's points straight to TotalScore, not
    /// to the pending ground-fly value.
    /// </summary>
    public void HitScoreRing(int score)
    {
        lable_PickUpScore.gameObject.SetActive(true);
        lable_PickUpScore.text = "[00b5fd][b][i]+" + score;
        ShowSkillLevelSpriteEffect();
        TotalScore += score;
    }
    /// <summary>
    /// Each tween is optional. The ones present are rewound and replayed, so a quick second ring
    /// hit restarts the animation.
    /// </summary>
    private void ShowSkillLevelSpriteEffect()
    {
        lable_PickUpScore.gameObject.SetActive(true);
        TweenScale ts = lable_PickUpScore.GetComponent<TweenScale>();
        TweenAlpha ta = lable_PickUpScore.GetComponent<TweenAlpha>();
        TweenPosition tp = lable_PickUpScore.GetComponent<TweenPosition>();

        if (ts)
        {
            ts.ResetToBeginning();
            ts.PlayForward();
        }
        if (ta)
        {
            ta.ResetToBeginning();
            ta.PlayForward();
        }
        if (tp)
        {
            tp.ResetToBeginning();
            tp.PlayForward();
        }
    }

    /// <summary>
    /// Shows the time bonus, for example 5 as "+5s", with the same animation. The time itself is
    /// not changed here.
    /// </summary>
    public void HitTimeRing(float time)
    {
        lable_PickUpScore.gameObject.SetActive(true);
        lable_PickUpScore.text = "+" + time + "s";

        ShowSkillLevelSpriteEffect();

    }



    /// <summary>
    /// When the app regains focus during normal play with the HUD context on top, the pause menu is
    /// pushed. The activeInHierarchy test keeps it closed during the first-level guide, where the
    /// pause button is deactivated, and the timeScale test keeps it closed while a frozen card is
    /// shown.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {

        if (btn_pause.activeInHierarchy && Time.timeScale == 1 && focus && MSingleton<ContextManager>.Instance.PeekOrNull() is GameHUDContext)
        {
            MSingleton<ContextManager>.Instance.Push(new PauseMenuContext(m_gameSceneManager));
        }
    }
}
