/*
 * Builds and runs one race level. On enter, it resets timing, reads the selected level's data and
 * spawns that level's rings, wingman AIs, route line, finish trigger, checkpoints and the player,
 * then pushes a countdown context. Wingman AIs and the player are appended in that order to the
 * shared rankList, which OnEnter clears first and whose count becomes remainCharacterCount. Each
 * frame, Update routes Escape to the topmost UI view and re-sorts rankList while the HUD is on
 * top. Once the player has finished, it pays rewards, records a per-condition bitmask, unlocks the
 * next level or terrain and saves. EliminateTheLastOne removes racers from the bottom of that
 * ranking.
 */
using System.Collections.Generic;
using QuavaVan;
using UnityEngine;

public class GameSceneManager : BaseSceneManager
{
    #region 属性

    /// <summary>
    /// Racers still in the race. OnEnter sets it to rankList.Count and EliminateTheLastOne
    /// decrements it. Update also uses it as the upper bound when it builds the rank text.
    /// </summary>
    public int remainCharacterCount;
    /// <summary>
    /// Coins earned by the finished run: condition rewards, plus the base reward, plus a score or
    /// rank bonus. It is zeroed before each calculation.
    /// </summary>
    public int rewardCoin;
    /// <summary>
    /// Stays at the value set in the finish block; that block sets it to firstPassAward only on a
    /// level's first win and resets it only on a later finish.
    /// </summary>
    public int rewardSuperCoin;
    /// <summary>
    /// When true, the level is looked up by levelName instead of the player's current selection.
    /// </summary>
    public bool isTest = false;
    public bool isNextLevelUnlock = false;
    public bool isNextTerrainUnlock = false;
    public string nextLevelName;
    public string nextTerrainName;
    public Level curLevel;
    public string levelName;
    public Camera followCamera;
    public PlayerController player;
    /// <summary>
    /// The player's foot trails are kept so they can be hidden at finish. Only
    /// GenerateCharacterModel calls with isPlayer true assign these.
    /// </summary>
    public GameObject playerLeftFootTrail;
    public GameObject playerRightFootTrail;
    public GameObject openingPlayer;

    private Suit curSuit;
    /// <summary>
    /// Zero-based index of the player in the sorted rankList, or -1 when no PlayerController is
    /// found. The GetXplace condition reads it.
    /// </summary>
    private int playerRank;
    private Helmet curHelmet;
    /// <summary>
    /// Copied from the level only for Eliminate levels; otherwise it keeps whatever value it had
    /// before.
    /// </summary>
    private float warmupDurtion;
    /// <summary>
    /// Number of level conditions met by the last finished run. It is reset on enter and again
    /// before counting.
    /// </summary>
    public int finishConditionCount;
    private GameObject endPoint;
    private GameObject levelRoute;
    private GameObject checkPoint;
    /// <summary>
    /// Copied from the level only for TimeLimited levels.
    /// </summary>
    private float limitedDuration;
    /// <summary>
    /// Checkpoint transforms in the same order as curLevel.checkPoints, rebuilt by GenerateLevel.
    /// </summary>
    public Transform[] checkpointsArray;
    private HandTrail curHandTrail;
    private float eliminateDuration;
    /// <summary>
    /// Parent objects for spawned rings. Each one is destroyed and recreated whenever GenerateLevel
    /// runs, so rings from an earlier setup never remain.
    /// </summary>
    private GameObject accelerateRingHolder;
    private GameObject scoreRingHolder;
    private GameObject timeRingHolder;

    /// <summary>
    /// After Update sorts it, finished racers come first by time taken, then the rest by checkpoint
    /// progress. Index 0 is the leader.
    /// </summary>
    public List<BaseController> rankList = null;
    public List<WingmanAIController> wingmanAIs;

    /// <summary>
    /// One-shot gate so the finish block in Update runs once per OnEnter even though
    /// player.finished stays true.
    /// </summary>
    private bool recordLevelCondition = false;

    public GameObject levelEnv;
    public GameObject train;
    public GameObject storeCharacter;
    /// <summary>
    /// The model currently shown in the store preview, replaced or destroyed by the store methods
    /// below.
    /// </summary>
    private GameObject m_storeSuit = null;
    public Transform storeCharacterSpawnPoint;

    #endregion

    #region 事件

    /// <summary>
    /// Receives "place/remaining" text such as "3/5", or an empty string when the player's index is
    /// beyond the remaining count.
    /// </summary>
    public event System.Action<string> OnRankListChangeEvent;
    /// <summary>
    /// Raised only when a wingman AI is eliminated; it passes that racer's characterName.
    /// </summary>
    public event System.Action<string> OnEliminateEvent;//淘汰事件

    #endregion

    #region 生命周期

    /// <summary>
    /// Sets resetLevelStartTime before OnEnter runs, so the level start time is stamped on first
    /// load.
    /// </summary>
    private void Awake()
    {
        PlayerSelectedInfo.Instance.adShowed = false;
        PlayerSelectedInfo.Instance.interruptCount = 0;
        MSingleton<PlayerSelectedInfo>.Instance.resetLevelStartTime = true;
        OnEnter();
    }

    public override void OnEnter()
    {
        if (MSingleton<PlayerSelectedInfo>.Instance.resetLevelStartTime)
        {
            MSingleton<PlayerSelectedInfo>.Instance.levelStartTime = Time.time;
        }
        // In optimize mode the level environment object is hidden.
        if (MSingleton<PlayerData>.Instance.optimize)
        {
            levelEnv.SetActive(false);
        }
        
        // Frees assets left unused by the previous scene setup before loading new level prefabs.
        Resources.UnloadUnusedAssets();
        base.OnEnter();
        finishConditionCount = 0;
        recordLevelCondition = true;
        // The list is cleared before spawning, so only this run's AIs and player are ranked.
        // GenerateLevel adds AIs first and GeneratePlayer adds the player last.
        if (rankList == null)
        {
            rankList = new List<BaseController>();
        }
        rankList.Clear();
        // The order matters: GenerateLevel sets curLevel, and GeneratePlayer and InitScene read
        // state that it set up.
        CameraInit();
        GenerateLevel();
        GeneratePlayer();
        InitScene();
        MSingleton<UIManager>.Instance.GetSingleUI(UIType.GameHUD).SetActive(false);
        // Everyone spawned starts in the race. For example, 5 wingman AIs plus the player gives 6.
        remainCharacterCount = rankList.Count;
    }

    /// <summary>
    /// 摄像机初始化
    /// </summary>
    private void CameraInit()
    {
        // The follow script is disabled and lingering camera effects are cleared, so the camera
        // starts idle for this level.
        followCamera = Camera.main;
        followCamera.GetComponent<FollowTrackingCamera>().enabled = false;
        followCamera.GetComponent<CameraEffectCtrl>().DestoryAllEffect();
    }

    /// <summary>
    /// 生成关卡地形
    /// </summary>
    public void GenerateLevel()
    {
        RouteDatabase routeDatabase = Resources.Load("Databases/RouteDatabase") as RouteDatabase;
        if (isTest)
        {
            curLevel = PlayerSelectedInfo.Instance.LevelDataAsset.GetLevel(levelName);
        }
        else
        {
            curLevel = PlayerSelectedInfo.Instance.SelectedLevel;
        }
        // Analytics events are sent, and the first-play flag is recorded and saved. The dictionary
        // indexer throws if the level name is not already a key.
        MSingleton<FlurryAnalysis>.Instance.StartLevelEvent(curLevel.levelName);
        if (MSingleton<PlayerData>.Instance.levelFirstPlayDictionary[curLevel.levelName] == 0)
        {
            MSingleton<FlurryAnalysis>.Instance.FirstPlayEvent(curLevel.levelName);
            MSingleton<PlayerData>.Instance.levelFirstPlayDictionary[curLevel.levelName] = 1;
            MSingleton<PlayerData>.Instance.Save();
        }

        if (curLevel == null)
        {
            Debug.LogWarning("curLevel is Null");
        }


        //训练列车的开启
        if (!MSingleton<PlayerData>.Instance.optimize && train != null && curLevel.levelIndex == 1)
        {
            train.SetActive(true);
        }

        #region 关卡初始化-时间限制

        if (curLevel.levelType == LevelType.Eliminate)
        {
            warmupDurtion = curLevel.warmupDuration;
            eliminateDuration = curLevel.eliminateDuration;
        }
        else if (curLevel.levelType == LevelType.TimeLimited)
        {
            limitedDuration = curLevel.limitedDuration;
        }

        #endregion


        #region 关卡初始化-加速环
        if (accelerateRingHolder != null)
        {
            // DestroyImmediate removes the old holder at once, so it never exists alongside the
            // new one in the same frame.
            DestroyImmediate(accelerateRingHolder.gameObject);
        }
        accelerateRingHolder = new GameObject("AccelerateRingHolder");
        accelerateRingHolder.transform.position = Vector3.zero;
        accelerateRingHolder.transform.rotation = Quaternion.identity;
        for (int i = 0; i < curLevel.accelerateRingSpawnPoints.Count; i++)
        {
            GameObject circle = Instantiate(Resources.Load("GameItems/AccelerateRing"), curLevel.accelerateRingSpawnPoints[i].position, curLevel.accelerateRingSpawnPoints[i].rotation) as GameObject;
            circle.transform.parent = accelerateRingHolder.transform;
        }
        #endregion

        #region 关卡初始化-僚机
        // The wingman prefab is spawned per level entry, and those AIs are added to rankList
        // before the player.
        GenerateWingmanAI(Resources.Load("AI/WingmanAI") as GameObject);
        #endregion

        #region 关卡初始化-路线
        if (levelRoute != null)
        {
            Destroy(levelRoute);
        }
        if (routeDatabase != null)
        {
            Route route = routeDatabase.GetRoute(curLevel.routeName);
            if (route != null)
            {
                levelRoute = Instantiate(Resources.Load(route.routeLoadPath), Vector3.zero, Quaternion.identity) as GameObject;
                // The route's LineRenderer gets one vertex per route point, while the loop sums
                // the segment lengths.
                levelRoute.GetComponent<LineRenderer>().SetVertexCount(route.routePoints.Count);
                float routeLength = 0;
                for (int i = 0; i < route.routePoints.Count; i++)
                {
                    if (i < route.routePoints.Count - 1)
                    {
                        routeLength += Vector3.Distance(route.routePoints[i], route.routePoints[i + 1]);
                    }
                    levelRoute.GetComponent<LineRenderer>().SetPosition(i, route.routePoints[i]);
                }
                // The texture repeats once per 10 units of route length. The cast applies before
                // the division, so points (0,0,0), (0,0,30) and (40,0,30) give length 70, so 7
                // repeats, and 75.9 also gives 75 / 10 = 7.
                levelRoute.GetComponent<LineRenderer>().material.SetTextureScale("_MainTex", new Vector2((int)routeLength / 10, 1));
            }
        }

        #endregion

        #region 关卡初始化-终点
        if (endPoint != null)
        {
            Destroy(endPoint);
        }
        // A new finish trigger is placed at the level's end point, and its box collider is sized
        // from level data.
        endPoint = Instantiate(Resources.Load("GameItems/End"), curLevel.endPoint.position, curLevel.endPoint.rotation) as GameObject;
        endPoint.GetComponent<BoxCollider>().size = curLevel.endPoint.size;
        #endregion

        #region 关卡初始化-检查点
        if (checkPoint != null)
        {
            Destroy(checkPoint);
        }
        // The array is reallocated only when the checkpoint count changes; otherwise each slot is
        // overwritten below.
        if (checkpointsArray.Length != curLevel.checkPoints.Count)
        {
            checkpointsArray = null;
            checkpointsArray = new Transform[curLevel.checkPoints.Count];
        }

        checkPoint = new GameObject("Checkpoint");
        checkPoint.transform.position = Vector3.zero;
        checkPoint.transform.rotation = Quaternion.identity;
        checkPoint.transform.localScale = Vector3.one;
        // Each level checkpoint becomes a child tagged "Checkpoint", and array index i matches
        // curLevel.checkPoints index i.
        for (int i = 0; i < curLevel.checkPoints.Count; i++)
        {
            GameObject checkpoint = new GameObject("Checkpoint" + i);
            checkpoint.tag = "Checkpoint";
            checkpoint.transform.parent = checkPoint.transform;
            checkpoint.transform.position = curLevel.checkPoints[i].position;
            checkpoint.transform.rotation = curLevel.checkPoints[i].rotation;
            checkpointsArray[i] = checkpoint.transform;
        }
        #endregion

        #region 关卡初始化-分数环
        if (scoreRingHolder != null)
        {
            DestroyImmediate(scoreRingHolder.gameObject);
        }
        scoreRingHolder = new GameObject("ScoreRingHolder");
        scoreRingHolder.transform.position = Vector3.zero;
        scoreRingHolder.transform.rotation = Quaternion.identity;
        // Score rings are spawned one per level spawn point under their own holder, following the
        // same pattern as the accelerate rings.
        for (int i = 0; i < curLevel.scoreRingSpawnPoints.Count; i++)
        {
            GameObject ring = Instantiate(Resources.Load("GameItems/ScoreRing"), curLevel.scoreRingSpawnPoints[i].position, curLevel.scoreRingSpawnPoints[i].rotation) as GameObject;
            ring.transform.parent = scoreRingHolder.transform;
        }
        #endregion


        #region 关卡初始化-时间环
        if (timeRingHolder != null)
        {
            DestroyImmediate(timeRingHolder.gameObject);
        }
        timeRingHolder = new GameObject("TimeRingHolder");
        timeRingHolder.transform.position = Vector3.zero;
        timeRingHolder.transform.rotation = Quaternion.identity;
        // Time rings are spawned the same way under TimeRingHolder.
        for (int i = 0; i < curLevel.timeRingSpawnPoints.Count; i++)
        {
            GameObject ring = Instantiate(Resources.Load("GameItems/TimeRing"), curLevel.timeRingSpawnPoints[i].position, curLevel.timeRingSpawnPoints[i].rotation) as GameObject;
            ring.transform.parent = timeRingHolder.transform;
        }
        #endregion
    }

    /// <summary>
    /// 生成角色
    /// </summary>
    public void GeneratePlayer()
    {
        // The player agent is loaded from the path in the current selection, and the selected
        // suit, helmet and trail are built onto it.
        GameObject agent = Instantiate(Resources.Load(PlayerSelectedInfo.Instance.AgentPath)) as GameObject;

        curSuit = PlayerSelectedInfo.Instance.SelectedSuit;
        curHelmet = PlayerSelectedInfo.Instance.SelectedHelmet;
        curHandTrail = PlayerSelectedInfo.Instance.SelectedHandTrail;
        GenerateCharacterModel(agent.transform, curHelmet, curSuit, curHandTrail, true);

        // A separate inactive copy is made from the agent's child at index 0.
        openingPlayer = Instantiate(agent.transform.GetChild(0).gameObject) as GameObject;
        openingPlayer.SetActive(false);
        player = agent.GetComponent<PlayerController>();
        // The player's EliminatedEvent drives EliminateTheLastOne, which removes the lowest-ranked
        // remaining racer.
        player.EliminatedEvent += EliminateTheLastOne;
        player.GetComponent<BaseController>().characterName = curSuit.playerName;
        // The player is appended after all wingman AIs, so it is last in rankList until the first
        // sort.
        rankList.Add(player.GetComponent<BaseController>());
        agent.SetActive(false);
    }

    /// <summary>
    /// Assembles a character under parent: the suit model, then the helmet on the head bone, then
    /// two foot trails. Only for the player (isPlayer) are the trail objects kept in fields.
    /// </summary>
    private void GenerateCharacterModel(Transform parent, Helmet helmet, Suit suit, HandTrail handTrail, bool isPlayer)
    {
        GameObject suitModel = Instantiate(Resources.Load(suit.playerModelMeshLoadPath)) as GameObject;
        suitModel.transform.parent = parent;
        suitModel.transform.localPosition = Vector3.zero;
        suitModel.transform.localRotation = Quaternion.identity;
        // The suit texture goes into the first material of the first SkinnedMeshRenderer found
        // under the model.
        suitModel.GetComponentInChildren<SkinnedMeshRenderer>().materials[0].SetTexture("_MainTex", Resources.Load(suit.suitTextureLoadPath, typeof(Texture)) as Texture);

        GameObject helmetModel = Instantiate(Resources.Load(helmet.helmetModelMeshLoadPath)) as GameObject;
        // The helmet is attached by a fixed bone path, so the suit model must contain this
        // hierarchy.
        helmetModel.transform.parent = suitModel.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 Head/HelmetHolder");
        helmetModel.transform.localPosition = Vector3.zero;
        helmetModel.transform.localRotation = Quaternion.identity;
        helmetModel.transform.Find("Helmet").renderer.materials[0].SetTexture("_MainTex", Resources.Load(helmet.helmetTextureLoadPath, typeof(Texture)) as Texture);

        GameObject leftFootTrail = null;
        GameObject rightFootTrail = null;

        // Optimize mode uses the trail asset at loadPath02, and normal mode uses loadPath01. In
        // both cases the trails start inactive.
        if (MSingleton<PlayerData>.Instance.optimize)
        {
            leftFootTrail = Instantiate(Resources.Load(handTrail.loadPath02)) as GameObject;
            leftFootTrail.transform.parent = suitModel.transform.Find("Bip001/Bip001 Pelvis/Bip001 L Thigh/Bip001 L Calf/Bip001 L Foot/FootTrailHolder");
            leftFootTrail.transform.localPosition = Vector3.zero;
            leftFootTrail.transform.localRotation = Quaternion.identity;
            leftFootTrail.SetActive(false);

            rightFootTrail = Instantiate(Resources.Load(handTrail.loadPath02)) as GameObject;
            rightFootTrail.transform.parent = suitModel.transform.Find("Bip001/Bip001 Pelvis/Bip001 R Thigh/Bip001 R Calf/Bip001 R Foot/FootTrailHolder");
            rightFootTrail.transform.localPosition = Vector3.zero;
            rightFootTrail.transform.localRotation = Quaternion.identity;
            rightFootTrail.SetActive(false);
        }
        else
        {
            leftFootTrail = Instantiate(Resources.Load(handTrail.loadPath01)) as GameObject;
            leftFootTrail.transform.parent = suitModel.transform.Find("Bip001/Bip001 Pelvis/Bip001 L Thigh/Bip001 L Calf/Bip001 L Foot/FootTrailHolder");
            leftFootTrail.transform.localPosition = Vector3.zero;
            leftFootTrail.transform.localRotation = Quaternion.identity;
            leftFootTrail.SetActive(false);

            rightFootTrail = Instantiate(Resources.Load(handTrail.loadPath01)) as GameObject;
            rightFootTrail.transform.parent = suitModel.transform.Find("Bip001/Bip001 Pelvis/Bip001 R Thigh/Bip001 R Calf/Bip001 R Foot/FootTrailHolder");
            rightFootTrail.transform.localPosition = Vector3.zero;
            rightFootTrail.transform.localRotation = Quaternion.identity;
            rightFootTrail.SetActive(false);
        }

        if (isPlayer)
        {
            playerLeftFootTrail = leftFootTrail;
            playerRightFootTrail = rightFootTrail;
        }
    }

    /// <summary>
    /// 初始化场景
    /// </summary>
    public void InitScene()
    {
        // The camera is moved to the level's camera spawn point and reset, then the countdown
        // context is pushed so the race starts from there.
        Camera.main.transform.position = curLevel.cameraSpawnPoint.position;
        Camera.main.transform.rotation = curLevel.cameraSpawnPoint.rotation;
        Camera.main.transform.GetComponent<FollowTrackingCamera>().Reset();
        MSingleton<ContextManager>.Instance.Push(new CountDownContext(this)); //进入游戏初始化上下文
    }


    /// <summary>
    /// 每帧检测键盘输入
    /// </summary>
    private void Update()
    {
        #region 键盘输入
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape first closes the small full-screen overlay if one is showing. Otherwise it
            // acts as the back button of the topmost context's view.
            if (Platform.IsFullScreenSmallShowing())
            {
                AudioManager.Instance.PlayBtnClick();
                Platform.HideFullScreenSmall();
            }
            else
            {
                BaseContext currentContext = MSingleton<ContextManager>.Instance.PeekOrNull();
                // With no context on the stack the name stays empty, matches no case, and Escape
                // does nothing.
                string currentContextName = string.Empty;
                if (currentContext != null)
                {
                    currentContextName = currentContext.ViewType.Name;
                }
                switch (currentContextName)
                {
                    // Escape resumes from the pause menu and pauses from the HUD, so repeated
                    // presses toggle pause.
                    case "PauseMenuView":
                        GameObject pauseMenu = MSingleton<UIManager>.Instance.GetSingleUI(UIType.PauseMenu);
                        if (pauseMenu != null)
                        {
                            pauseMenu.GetComponent<PauseMenuView>().OnResumeBtnClick();
                        }
                        break;
                    case "GameHUDView":
                        GameObject gameHUD = MSingleton<UIManager>.Instance.GetSingleUI(UIType.GameHUD);
                        if (gameHUD != null)
                        {
                            gameHUD.GetComponent<GameHUDView>().OnPauseBtnClick();
                        }
                        break;
                    case "OptionMenuView":
                        GameObject optionMenu = MSingleton<UIManager>.Instance.GetSingleUI(UIType.Option);
                        if (optionMenu != null)
                        {
                            optionMenu.GetComponent<OptionMenuView>().OnBackBtnClick();
                        }
                        break;
                    case "RatingMenuView":
                        GameObject ratingMenu = MSingleton<UIManager>.Instance.GetSingleUI(UIType.rating);
                        if (ratingMenu != null)
                        {
                            ratingMenu.GetComponent<RatingMenuView>().OnNoBtnClick();
                        }
                        break;
                    case "StoreHintWindowView":
                        GameObject storeHintWindow = MSingleton<UIManager>.Instance.GetSingleUI(UIType.StoreHint);
                        if (storeHintWindow != null)
                        {
                            storeHintWindow.GetComponent<StoreHintWindowView>().OnNoBtnClick();
                        }
                        break;
                    case "SpecialSellView":
                        GameObject specialSellMenu = MSingleton<UIManager>.Instance.GetSingleUI(UIType.SpecialSell);
                        if (specialSellMenu != null)
                        {
                            specialSellMenu.GetComponent<SpecialSellView>().OnCloseBtnClick();
                        }
                        break;

                }
            }

        }
        #endregion

        #region 改变玩家名次

        // Ranks are recomputed only while the HUD view is on top, so they stay frozen while paused
        // or in other menus.
        if (MSingleton<ContextManager>.Instance.PeekOrNull() != null && MSingleton<ContextManager>.Instance.PeekOrNull().ViewType.Name == UIType.GameHUD.Name)
        {
            // The comparator puts finished racers before unfinished ones and orders finished
            // racers by smaller timeCost. It orders the others by higher checkpoint index, then by
            // smaller distance to the checkpoint. For example, A at index 3, 12 away; B at index
            // 3, 5 away; and C at index 4 sort as C, B, A.
            rankList.Sort((p1, p2) =>
                          {
                              int returnValue = 0;
                              if (p1 != p2)
                              {
                                  if (p1.ReachDestination && p2.ReachDestination)
                                  {
                                      return p1.timeCost.CompareTo(p2.timeCost);
                                  }
                                  if (p1.ReachDestination && !p2.ReachDestination)
                                  {
                                      return -1;
                                  }
                                  if (!p1.ReachDestination && p2.ReachDestination)
                                  {
                                      return 1;
                                  }
                                  returnValue = -p1._currentCheckpointIndex.CompareTo(p2._currentCheckpointIndex);
                                  if (returnValue == 0)
                                  {
                                      return p1.DistanceToCheckpoint.CompareTo(p2.DistanceToCheckpoint);
                                  }

                              }
                              return returnValue;
                          });


            if (OnRankListChangeEvent != null)
            {
                playerRank = -1;
                // No break here, so the last PlayerController found sets playerRank, and -1
                // remains if there is none.
                for (int i = 0; i < rankList.Count; i++)
                {
                    if (rankList[i] is PlayerController)
                    {
                        playerRank = i;
                    }
                }
                string rank = string.Empty;
                // Eliminated racers stay in rankList, so the player can sort past the remaining
                // count. For example, index 2 with 5 remaining shows "3/5", while index 5 with 4
                // remaining shows nothing.
                if (playerRank + 1 > remainCharacterCount)
                {
                    rank = string.Empty;
                }
                else
                {
                    rank = string.Format("{0}/{1}", playerRank + 1, remainCharacterCount);
                }
                OnRankListChangeEvent(rank);
            }
        }
        #endregion

        // Runs once after the player finishes. It pays rewards, records which conditions were met
        // as bits, awards stars and unlocks content.
        if (player.finished == true && recordLevelCondition)
        {
            MSingleton<PlayerData>.Instance.passRingNumber += player.ringNumbers;
            MSingleton<PlayerData>.Instance.Save();
            // The HUD context is popped only if it is the one on top.
            UIType currentViewType = MSingleton<ContextManager>.Instance.PeekOrNull().ViewType;
            if (currentViewType.Name == UIType.GameHUD.Name)
            {
                MSingleton<ContextManager>.Instance.Pop(); //弹出战斗场景
            }
            playerLeftFootTrail.SetActive(false);
            playerRightFootTrail.SetActive(false);

            MSingleton<PlayerData>.Instance.flyTimes++;
            MSingleton<PlayerData>.Instance.Save();

            //计算通关奖励
            isNextLevelUnlock = false;
            isNextTerrainUnlock = false;
            recordLevelCondition = false;
            rewardCoin = 0;
            rewardSuperCoin = 0;
            int conditionIndex = 0; //最终要存的关卡信息         
            finishConditionCount = 0; //达到的条件数
            // Condition i sets bit 2^i in conditionIndex. For example, if conditions 0 and 1 are
            // met and condition 2 is not, the mask is 1 + 2 = 3 and the count is 2.
            for (int i = 0; i < curLevel.levelConditions.Length; i++)
            {
                switch (curLevel.levelConditions[i].conditionType)
                {
                    case ConditionType.FinishTheGame:
                        if (player.ReachDestination)
                        {
                            conditionIndex += (int)Mathf.Pow(2, i);
                            rewardCoin += curLevel.levelConditions[i].reward;
                            finishConditionCount++;
                        }
                        break;

                    case ConditionType.GetXplace:
                        // playerRank is zero-based, so a value of 3 accepts places 1 to 3.
                        if (playerRank < curLevel.levelConditions[i].value)
                        {
                            conditionIndex += (int)Mathf.Pow(2, i);
                            rewardCoin += curLevel.levelConditions[i].reward;
                            finishConditionCount++;
                        }
                        break;
                    case ConditionType.LowFlyXs:
                        // The comparison is strict, so exactly reaching the value fails; the same
                        // holds for the next two conditions.
                        if (player.groundFlightDuration > curLevel.levelConditions[i].value)
                        {
                            conditionIndex += (int)Mathf.Pow(2, i);
                            rewardCoin += curLevel.levelConditions[i].reward;
                            finishConditionCount++;
                        }
                        break;
                    case ConditionType.ThroughXCircle:
                        if (player.speedUpTimes > curLevel.levelConditions[i].value)
                        {
                            conditionIndex += (int)Mathf.Pow(2, i);
                            rewardCoin += curLevel.levelConditions[i].reward;
                            finishConditionCount++;
                        }
                        break;
                    case ConditionType.GetXScore:
                        if (player.score > curLevel.levelConditions[i].value)
                        {
                            conditionIndex += (int)Mathf.Pow(2, i);
                            rewardCoin += curLevel.levelConditions[i].reward;
                            finishConditionCount++;
                        }
                        break;
                    case ConditionType.FinishInXs:
                        // Here the player's Timer must be below the value.
                        if (player.Timer < curLevel.levelConditions[i].value)
                        {
                            conditionIndex += (int)Mathf.Pow(2, i);
                            rewardCoin += curLevel.levelConditions[i].reward;
                            finishConditionCount++;
                        }
                        break;
                    default:
                        break;
                }
                //如果首次通关失败，则不在判断剩下的条件
                if (i == 0 && finishConditionCount == 0)
                {
                    break;
                }
            }
            if (finishConditionCount > 0)
            {
                AudioManager.Instance.PlaySuccess();
            }
            // The base reward is paid whether or not any condition was met.
            rewardCoin += curLevel.baseReward;
            if (curLevel.levelType == LevelType.PickUpCollection)
            {
                MSingleton<PlayerData>.Instance.scoreInPickUpCollection += player.score;
                MSingleton<PlayerData>.Instance.Save();
                // In collection levels the score bonus is truncated; for example, a coefficient of
                // 0.5 and score 37 gives 18.
                rewardCoin += (int)(curLevel.scoreRingRewardCoefficient * player.score);
            }
            else
            {
                //获取玩家在该局的排名
                int rank = -1;
                // rank here is one-based, unlike playerRank, and the loop stops at the first
                // PlayerController.
                for (int i = 0; i < rankList.Count; i++)
                {
                    if (rankList[i] is PlayerController)
                    {
                        rank = i + 1;
                        break;
                    }
                }
                // The bonus is the number of racers behind the player times rankReward. For
                // example, 6 racers with the player 2nd gives 4 × rankReward, and last place gives
                // 0.
                rewardCoin += (rankList.Count - rank) * curLevel.rankReward;
            }
            MSingleton<PlayerData>.Instance.Coins += rewardCoin;

            //开始记录玩家的通关信息
            int levelWinTerrainNumber = 0; //增加的通关地形数目
            // On the first win the whole mask is stored, the first-pass super coins are paid, and
            // every met condition counts as a new star.
            if (MSingleton<PlayerData>.Instance.levelsDictionary[curLevel.levelName] == 0 && conditionIndex > 0)
            {
                MSingleton<FlurryAnalysis>.Instance.FirstWinEvent(curLevel.levelName);
                rewardSuperCoin = curLevel.firstPassAward; //首次通关奖励
                MSingleton<PlayerData>.Instance.SuperCoins += rewardSuperCoin;
                MSingleton<PlayerData>.Instance.levelsDictionary[curLevel.levelName] = conditionIndex;
               
                levelWinTerrainNumber = finishConditionCount;
            }
            else
            {
                // Otherwise only bits not yet saved are added, and each one counts as a star. For
                // example, saved 3 (bits 0 and 1) and this run 6 (bits 1 and 2) adds bit 2, making
                // 7, for 1 star.
                for (int i = 0; i < curLevel.levelConditions.Length; i++)
                {
                    if ((MSingleton<PlayerData>.Instance.levelsDictionary[curLevel.levelName] & (int)Mathf.Pow(2, i)) != (int)Mathf.Pow(2, i) && (conditionIndex & (int)Mathf.Pow(2, i)) == (int)Mathf.Pow(2, i))
                    {
                        MSingleton<PlayerData>.Instance.levelsDictionary[curLevel.levelName] += (int)Mathf.Pow(2, i);
                        levelWinTerrainNumber++;
                    }
                }
            }
            //添加关卡通关信息
            string currentUsedTerrain = MSingleton<PlayerData>.Instance.usedTerrain;
            // New stars are added both to the terrain's own count and to the global star total
            // that terrain unlocks compare against.
            MSingleton<PlayerData>.Instance.terrainsDictionary[currentUsedTerrain] += levelWinTerrainNumber;
            MSingleton<PlayerData>.Instance.starsNumber += levelWinTerrainNumber;
            int terrainLevelNum = PlayerSelectedInfo.Instance.SelectedTerrain.levelNumber;
            int levelIndex = PlayerSelectedInfo.Instance.LevelDataAsset.GetLevelIndex(MSingleton<PlayerData>.Instance.usedLevel);
            // If this is not the last level of the terrain, the next level opens when it is
            // already known or any condition was met this run.
            if (levelIndex < terrainLevelNum - 1)
            {
                Level nextLevel = PlayerSelectedInfo.Instance.LevelDataAsset.GetLevel(levelIndex + 1, currentUsedTerrain); //下一关的名字
                if (MSingleton<PlayerData>.Instance.levelsDictionary.ContainsKey(nextLevel.levelName) || finishConditionCount >= 1)
                {
                    isNextLevelUnlock = true;
                    nextLevelName = nextLevel.levelName;
                    MSingleton<PlayerData>.Instance.AddLevel(nextLevel.levelName, 0);

                    //如果是首次 则自动选择跳转到下一关
                    int isTrailBeginnerGuideComplete = PlayerPrefs.GetInt("isTrailBeginnerGuideComplete", 0);
                    // While the trail beginner guide is not marked complete in PlayerPrefs, the
                    // next level becomes the selected one.
                    if (isTrailBeginnerGuideComplete == 0)
                    {
                        MSingleton<PlayerData>.Instance.usedLevel = nextLevel.levelName;
                        MSingleton<PlayerData>.Instance.Save();
                    }
                }

                int terrainNumber = PlayerSelectedInfo.Instance.TerrainDatabaseAsset.terrains.Length;
                int terrainIndex = PlayerSelectedInfo.Instance.TerrainDatabaseAsset.GetTerrainIndex(MSingleton<PlayerData>.Instance.usedTerrain);
                // A star-based unlock of the next terrain can also happen here; it adds the
                // terrain but leaves isNextTerrainUnlock false.
                if (terrainIndex < terrainNumber - 1)
                {
                    LevelTerrain nextLevelTerrain = PlayerSelectedInfo.Instance.TerrainDatabaseAsset.terrains[terrainIndex + 1];
                    if (!MSingleton<PlayerData>.Instance.terrainsDictionary.ContainsKey(nextLevelTerrain.terrainName) && nextLevelTerrain.unlockNumberOfStars <= MSingleton<PlayerData>.Instance.starsNumber)
                    {
                        Debug.Log("unlock new terrain");
                        MSingleton<PlayerData>.Instance.AddTerrain(nextLevelTerrain.terrainName, 0);
                        MSingleton<PlayerData>.Instance.Save();
                    }
                }

            }
            else
            {
                int terrainNumber = PlayerSelectedInfo.Instance.TerrainDatabaseAsset.terrains.Length;
                int terrainIndex = PlayerSelectedInfo.Instance.TerrainDatabaseAsset.GetTerrainIndex(MSingleton<PlayerData>.Instance.usedTerrain);
                if (terrainIndex < terrainNumber - 1)
                {
                    LevelTerrain nextLevelTerrain = PlayerSelectedInfo.Instance.TerrainDatabaseAsset.terrains[terrainIndex + 1];
                    Debug.Log(nextLevelTerrain.terrainName + "-------" + MSingleton<PlayerData>.Instance.terrainsDictionary.ContainsKey(nextLevelTerrain.terrainName));
                    // After the terrain's last level, the next terrain counts as unlocked when
                    // already owned or when the global star total meets its requirement.
                    if (MSingleton<PlayerData>.Instance.terrainsDictionary.ContainsKey(nextLevelTerrain.terrainName) || nextLevelTerrain.unlockNumberOfStars <= MSingleton<PlayerData>.Instance.starsNumber)
                    {
                        Debug.Log("unlock new terrain");
                        isNextTerrainUnlock = true;
                        MSingleton<PlayerData>.Instance.AddTerrain(nextLevelTerrain.terrainName, 0);
                        nextTerrainName = nextLevelTerrain.terrainName;
                        // Maps the unlocked terrain to its first level. Any other terrain name
                        // leaves nextLevelName as it was.
                        switch (nextLevelTerrain.terrainName)
                        {
                            case "Volcano":
                                nextLevelName = "Volcano_Level_01";
                                break;
                            case "SnowMountain":
                                nextLevelName = "SnowMountain_Level_01";
                                break;
                            case "GreenMountain":
                                nextLevelName = "GreenMountain_Level_01";
                                break;
                        }
                    }
                }

            }
            MSingleton<PlayerData>.Instance.Save();
        }
    }

    #endregion

    /// <summary>
    /// 淘汰剩余的最后一名玩家
    /// </summary>
    public void EliminateTheLastOne()
    {
        // Rank order makes index remainCharacterCount - 1 the last racer still in the race.
        if (rankList[remainCharacterCount - 1] is WingmanAIController && OnEliminateEvent != null)
        {
            // Only AI eliminations are announced, by character name.
            OnEliminateEvent(rankList[remainCharacterCount - 1].characterName);
        }
        // When the player holds the last slot, the player's run ends with OnFinish rather than
        // OnEliminate.
        if (rankList[remainCharacterCount - 1] is PlayerController)
        {
            rankList[remainCharacterCount - 1].OnFinish();
        }
        else
        {
            rankList[remainCharacterCount - 1].OnEliminate();
        }
        remainCharacterCount--;
        // When only one racer remains and it is the player in first place, the player finishes.
        // For example, with 3 remaining ranked [AI, Player, AI], the first call removes index 2,
        // and a second call at index 1 finishes the player.
        if (remainCharacterCount == 1 && rankList[0] is PlayerController)
        {
            player.OnFinish();
        }
    }

    /// <summary>
    /// Replaces any wingman AIs from an earlier setup with one AI per curLevel.wingmanAIs entry, so
    /// curLevel must be set and rankList cleared before it runs.
    /// </summary>
    public void GenerateWingmanAI(GameObject aiAgent)
    {
        if (wingmanAIs == null)
        {
            wingmanAIs = new List<WingmanAIController>();
        }
        else
        {
            for (int i = 0; i < wingmanAIs.Count; i++)
            {
                DestroyImmediate(wingmanAIs[i].gameObject);
            }
            wingmanAIs.Clear();
        }

        for (int i = 0; i < curLevel.wingmanAIs.Count; i++)
        {
            GameObject agent = Instantiate(aiAgent) as GameObject;
            // Each AI's helmet, suit and hand trail are looked up by name in the character
            // database, and its characterName comes from the suit's aiName.
            Helmet helmet = PlayerSelectedInfo.Instance.CharacterDataBaseAsset.GetHelmet(curLevel.wingmanAIs[i].helmetName);
            Suit suit = PlayerSelectedInfo.Instance.CharacterDataBaseAsset.GetSuit(curLevel.wingmanAIs[i].suitName);
            HandTrail handTrail = PlayerSelectedInfo.Instance.CharacterDataBaseAsset.GetHandTrail(curLevel.wingmanAIs[i].handTrailName);
            GenerateCharacterModel(agent.transform, helmet, suit, handTrail, false);

            wingmanAIs.Add(agent.GetComponent<WingmanAIController>());
            // AIs start inactive, like the player agent.
            agent.SetActive(false);

            agent.GetComponent<BaseController>().characterName = suit.aiName;
            rankList.Add(agent.GetComponent<BaseController>());
        }
    }

    #region 商店

    /// <summary>
    /// Shows a store preview of the suit at the spawn point, replacing any earlier preview. A null
    /// suit leaves the current preview unchanged.
    /// </summary>
    public void PopulateChracters(Suit suit)
    {
        if (suit == null)
        {
            return;
        }
        if (!storeCharacter.activeInHierarchy)
        {
            storeCharacter.SetActive(true);
        }
        if (m_storeSuit != null)
        {
            DestroyImmediate(m_storeSuit);
        }
        m_storeSuit = LoadSuit(suit);
        m_storeSuit.transform.position = storeCharacterSpawnPoint.position;
        m_storeSuit.transform.rotation = storeCharacterSpawnPoint.rotation;
    }

    /// <summary>
    /// Removes the preview model, if any, and hides the store character object.
    /// </summary>
    public void DestoryStoreCharacter()
    {
        if (m_storeSuit != null)
        {
            DestroyImmediate(m_storeSuit);
        }
        storeCharacter.SetActive(false);
    }

    

    /// <summary>
    /// Builds a suit-only model with no helmet or trails, textured like in-game characters. It is
    /// posed through DeactiveRagdoll and then PlayIdleAnimationRandom.
    /// </summary>
    private GameObject LoadSuit(Suit suit)
    {
        GameObject suitModel = Instantiate(Resources.Load(suit.playerModelMeshLoadPath)) as GameObject;
        Texture suitTexture = Resources.Load(suit.suitTextureLoadPath, typeof(Texture)) as Texture;
        suitModel.GetComponentInChildren<SkinnedMeshRenderer>().materials[0].SetTexture("_MainTex", suitTexture);
        DeactiveRagdoll(suitModel.transform);
        PlayIdleAnimationRandom(suitModel);
        return suitModel;
    }

    /// <summary>
    /// Turns off the in-game animation controller. In optimize mode the Animation component is
    /// disabled; otherwise one of three idle clips is played.
    /// </summary>
    private void PlayIdleAnimationRandom(GameObject target)
    {
        target.GetComponent<RoleAnim_GameController>().enabled = false;
        if (MSingleton<PlayerData>.Instance.optimize)
        {
            target.GetComponent<Animation>().enabled = false;
            return;
        }
        // Random.Range with int bounds excludes the upper bound, so the value is 0, 1 or 2.
        int random = Random.Range(0, 3);
        string actionName = string.Empty;
        switch (random)
        {
            case 0:
                actionName = "Idle_01";
                break;
            case 1:
                actionName = "Idle_02";
                break;
            case 2:
                actionName = "Idle_03";
                break;
            default:
                break;
        }
        AnimationClip clip = target.GetComponent<Animation>().GetClip(actionName);
        // The chosen idle clip plays only if the model has it.
        if (clip != null)
        {
            target.GetComponent<Animation>().Play(actionName);
        }
    }

    /// <summary>
    /// Makes child 0's rigidbodies kinematic and disables its colliders, inactive ones included, so
    /// physics does not move the preview. It then turns on the root Animation.
    /// </summary>
    private void DeactiveRagdoll(Transform t)
    {
        Rigidbody[] rigidbodies = t.GetChild(0).GetComponentsInChildren<Rigidbody>(true);
        for (int i = 0; i < rigidbodies.Length; i++)
        {
            rigidbodies[i].isKinematic = true;
        }
        Collider[] colliders = t.GetChild(0).GetComponentsInChildren<Collider>(true);
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].enabled = false;
        }
        // Because this runs before PlayIdleAnimationRandom, the optimize-mode disable there has
        // the last say.
        t.GetComponent<Animation>().enabled = true;
    }
    #endregion
}
