/*
 * Shows the end-of-level results screen and routes the player onward. OnEnter reads the finished
 * level from the context's game scene manager and sets `win` from its finish condition count. It
 * updates the win/lose counters and fills the title, stars, ranking rows, condition labels and
 * rewards. It then plays a DOTween sequence that scales the panels and stars in. When the sequence
 * completes, its callback picks among a rating menu, a special-sell window, a full-screen platform
 * view and a store hint, then enables the buttons, which are unclickable until then. Retry and
 * Next restart the scene manager after a camera fade, while the other buttons switch scenes.
 */
using DG.Tweening;
using QuavaVan;
using UnityEngine;

public class FinishMenuView : BaseView {

    public GameObject rankListContainer;

    public UILabel lable_Coin;
    public UILabel lable_SuperCoin;
    public UISprite sprite_Title;
    public UISprite sprite_LevelType;
    public UISprite[] sprite_Stars;
    public UILabel lable_CoinReward;
    public UILabel lable_SuperCoinReward;
    public GameObject btn_Next;
    public GameObject btn_Mission;
    public GameObject btn_MainMenu;
    public GameObject btn_Retry;

    public Transform rankPanel;
    public Transform title;
    public Transform rewardPanel;
    public Transform bottomBtnWidget;

    private FinishMenuContex m_finishMenuContex;

    public GameObject beginner_tips;

    public UILabel[] lable_LevelCondition;
    public UISprite[] sprite_ConditionStars;

    public UILabel label_MissionState;

    /// <summary>
    /// Cached copy of the first-level guide preference, read in OnEnter and again in OnResume; 1
    /// means the guide is done, and it gates the counters and which of Next or Mission is shown.
    /// </summary>
    private int isFirstLevelBeginnerGuidComplete = 0;

    /// <summary>
    /// True when at least one finish condition was met; the completion callback, Retry and
    /// UpdateSelectedLevel all branch on it.
    /// </summary>
    private bool win = false;
    /// <summary>
    /// Taken from the main camera on entry; Retry and Next tween its fade alpha up to 1 before
    /// restarting.
    /// </summary>
    private CameraFade m_cameraFade;

    public override void OnEnter( BaseContext context ) {

        gameObject.SetActive( true );

        base.OnEnter( context );

        m_cameraFade = Camera.main.GetComponent<CameraFade>();
        m_cameraFade.enabled = true;

        isFirstLevelBeginnerGuidComplete = PlayerPrefs.GetInt( "isFirstLevelBeginnerGuidComplete", 0 );

        // Colliders stay off while the intro plays; the completion callback re-enables them,
        // except in the rating branch, where OnResume does it instead.
        DeactiveButtons();

        // Each Append starts after the previous one ends: title, reward panel, rank panel and
        // buttons at 0.2 s each, then the three stars at 0.3 s each, so about 0.8 + 0.9 = 1.7 s.
        // Each item starts at scale zero, and OutBack overshoots slightly before settling.
        var sequence = DOTween.Sequence();

        title.localScale = Vector3.zero;
        var titleElem = title.DOScale( Vector3.one, 0.2f ).SetEase( Ease.OutBack );
        sequence.Append( titleElem );

        rewardPanel.localScale = Vector3.zero;
        var rewardPanelElem = rewardPanel.DOScale( Vector3.one, 0.2f ).SetEase( Ease.OutBack );
        sequence.Append( rewardPanelElem );

        rankPanel.localScale = Vector3.zero;
        var rankPanelElem = rankPanel.DOScale( Vector3.one, 0.2f ).SetEase( Ease.OutBack );
        sequence.Append( rankPanelElem );

        bottomBtnWidget.localScale = Vector3.zero;
        var bottomBtnWidgetElem = bottomBtnWidget.DOScale( Vector3.one, 0.2f ).SetEase( Ease.OutBack );
        sequence.Append( bottomBtnWidgetElem );

        // Held paused while the star sub-sequence and completion callback are attached; Play is
        // called once they are in place.
        sequence.Pause();

        lable_Coin.text = MSingleton<PlayerData>.Instance.Coins.ToString();
        lable_SuperCoin.text = MSingleton<PlayerData>.Instance.SuperCoins.ToString();

        // Keeps the balance labels in step with spending or rewards while the screen is up;
        // OnDisable removes both handlers, so each entry adds exactly one pair.
        MSingleton<PlayerData>.Instance.OnCoinChangeEvent += this.OnCoinChange;
        MSingleton<PlayerData>.Instance.OnSuperCoinChangeEvent += this.OnSuperCoinChange;

        m_finishMenuContex = (FinishMenuContex)context;

        // Any met condition counts as a win, e.g. a count of 0 is a loss and 1 to 3 is a win with
        // that many colored stars.
        win = m_finishMenuContex.gameSceneManager.finishConditionCount >= 1;

        // Counters only move once the first-level guide is finished, so the tutorial run is not
        // counted; the completion callback uses them to choose offers.
        if ( isFirstLevelBeginnerGuidComplete == 1 ) {
            if ( win ) {
                MSingleton<PlayerData>.Instance.numberOfWin++;
            } else {
                MSingleton<PlayerData>.Instance.numberOfLose++;
            }
        }

        if ( m_finishMenuContex.gameSceneManager.finishConditionCount >= 1 ) {
            MSingleton<FlurryAnalysis>.Instance.WinEvent( m_finishMenuContex.gameSceneManager.curLevel.levelName );
            sprite_Title.spriteName = "YouWin";
            label_MissionState.text = "[b]MISSION COMPLETE!";
            AudioManager.Instance.PlayWinAndReward();
            
        } else {
            MSingleton<FlurryAnalysis>.Instance.FailEvent( m_finishMenuContex.gameSceneManager.curLevel.levelName );
            AudioManager.Instance.PlayLose();
            sprite_Title.spriteName = "YouLose";
            label_MissionState.text = "[b]MISSION FAILED!";
        }

        AudioManager.Instance.StopAllMusic();

        // Star i is colored when i is below the condition count, e.g. a count of 2 gives colored,
        // colored, empty; all are hidden here and revealed one by one by starSequence.
        for ( int i = 0; i < sprite_Stars.Length; i++ ) {
            if ( i < m_finishMenuContex.gameSceneManager.finishConditionCount ) {
                sprite_Stars[i].spriteName = "Star_big_color";
            } else {
                sprite_Stars[i].spriteName = "Star_big_empty";
            }
            sprite_Stars[i].gameObject.SetActive( false );
        }

        var starSequence = DOTween.Sequence();

        // Stars 0 to 2 are indexed directly, so sprite_Stars needs at least three entries.
        sprite_Stars[0].transform.localScale = Vector3.zero;
        sprite_Stars[0].gameObject.SetActive( true );
        var starElem1 = sprite_Stars[0].transform.DOScale( Vector3.one, .3f );
        starSequence.Append( starElem1 );

        sprite_Stars[1].transform.localScale = Vector3.zero;
        sprite_Stars[1].gameObject.SetActive( true );
        var starElem2 = sprite_Stars[1].transform.DOScale( Vector3.one, .3f );
        starSequence.Append( starElem2 );

        sprite_Stars[2].transform.localScale = Vector3.zero;
        sprite_Stars[2].gameObject.SetActive( true );
        var starElem3 = sprite_Stars[2].transform.DOScale( Vector3.one, .3f );
        starSequence.Append( starElem3 );

        sequence.Append( starSequence );

        sequence.OnComplete( () => {

            // The rating screen is pushed only on a win while isRatingShow is still 0; this branch
            // skips ActiveButtons and the offer logic.
            if ( PlayerPrefs.GetInt( "isRatingShow", 0 ) == 0 && win ) {
                Debug.Log( "rating" );
                MSingleton<ContextManager>.Instance.Push( new RatingMenuContext() );
            } else {

                if ( PlayerPrefs.GetInt( "isRatingShow", 0 ) == 1 ) {
                    Platform.ShowFeatureView();
                }
                // Offer and ad logic is skipped until the first-level guide is done;
                // interruptCount grows by one per finished level.
                if ( PlayerPrefs.GetInt( "isFirstLevelBeginnerGuidComplete", 0 ) == 1 ) {
                    MSingleton<PlayerSelectedInfo>.Instance.interruptCount++;

                    // Qualifies on the first loss, on every fifth win (5, 10, …) or on every third
                    // loss (3, 6, …). E.g. numberOfWin 10 after a win qualifies, while
                    // numberOfLose 4 after a loss does not.
                    if ((MSingleton<PlayerData>.Instance.numberOfLose == 1 && !win) || 
                        (MSingleton<PlayerData>.Instance.numberOfWin != 0 && MSingleton<PlayerData>.Instance.numberOfWin % 5 == 0 && win) || 
                        (MSingleton<PlayerData>.Instance.numberOfLose != 0 && MSingleton<PlayerData>.Instance.numberOfLose % 3 == 0 && !win)) {

                        // The special-sell window is pushed while either purchase flag is false;
                        // once both are true, the small full-screen platform view is shown
                        // instead.
                        if (!MSingleton<PlayerData>.Instance.purchaseFistSell || !MSingleton<PlayerData>.Instance.purchaseSecondSell) {
                            MSingleton<ContextManager>.Instance.Push(new SpecialSellContext());
                        } else {
                            Platform.ShowFullScreenSmall();
                        }
                        
                    } else if(MSingleton<PlayerSelectedInfo>.Instance.adShowed == false ||
                       Time.time - MSingleton<PlayerSelectedInfo>.Instance.levelStartTime >= 60f ||
                       MSingleton<PlayerSelectedInfo>.Instance.interruptCount >= 3) {

                       // Reached when no ad was shown yet, when 60 s or more passed since
                       // levelStartTime, or when interruptCount hit 3. The counter is zeroed and
                       // the start time flagged for reset, so the next ad needs the conditions to
                       // build up again.
                       MSingleton<PlayerSelectedInfo>.Instance.interruptCount = 0;

                       MSingleton<PlayerSelectedInfo>.Instance.resetLevelStartTime = true;

                       Platform.ShowFullScreenSmall();

                       // On a win, the first suit in suitDatabase order missing from
                       // suitsDictionary is offered, but only when coins cover its coinPrice or
                       // super coins cover its superCoinPrice.
                       if(win){
                            Suit suittopop = null;
                            for(int i = 0; i < MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.suitDatabase.Length; i++){
                                if(!MSingleton<PlayerData>.Instance.suitsDictionary.ContainsKey(MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.suitDatabase[i].suitName)){
                                    suittopop = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.suitDatabase[i];
                                    break;
                                }
                            }   

                            if(suittopop != null){
                                if(MSingleton<PlayerData>.Instance.Coins >= suittopop.coinPrice || MSingleton<PlayerData>.Instance.SuperCoins >= suittopop.superCoinPrice){
                                    MSingleton<ContextManager>.Instance.Push(new StoreHintWindowContext("You can buy this new wingsuit!!", m_finishMenuContex.gameSceneManager, suittopop));
                                }
                            }
                             
                       }else{
                            // On a loss, the search starts just after the selected suit's index
                            // and offers the first unowned suit after it; if every later suit is
                            // owned, nothing is pushed.
                            int levelsuitidx = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.GetSuitIndex(MSingleton<PlayerSelectedInfo>.Instance.SelectedSuit.suitName);

                            Suit selectedsuit2pop = null;

                            for(int i = levelsuitidx + 1; i < MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.suitDatabase.Length; i++){
                                selectedsuit2pop = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.suitDatabase[i];
                                if(!MSingleton<PlayerData>.Instance.suitsDictionary.ContainsKey(selectedsuit2pop.suitName)){
                                    MSingleton<ContextManager>.Instance.Push(new StoreHintWindowContext("Do you want a better wingsuit?", m_finishMenuContex.gameSceneManager, selectedsuit2pop));
                                    break;
                                }
                            }
                       }     
                    }
                }

                // Also reached after a special-sell or store-hint push, so the buttons become
                // clickable beneath those windows.
                ActiveButtons();

            }

        } );

        sequence.Play();

        // Child 0 is the header and children 1 to rankList.Count are entry rows. Extra rows are
        // hidden only when the list is shorter, e.g. 3 racers with 6 children show children 0 to 3
        // and hide 4 and 5. The loop below reads GetChild(i + 1), so the container needs more
        // children than rankList has entries.
        if ( m_finishMenuContex.gameSceneManager.rankList.Count < rankListContainer.transform.childCount ) {
            for ( int i = 0; i < rankListContainer.transform.childCount; i++ ) {
                if ( i < m_finishMenuContex.gameSceneManager.rankList.Count + 1 ) {
                    rankListContainer.transform.GetChild( i ).gameObject.SetActive( true );
                } else {
                    rankListContainer.transform.GetChild( i ).gameObject.SetActive( false );
                }
            }
        }

        // The header column reads Score for pickup levels and Time for the rest.
        if ( m_finishMenuContex.gameSceneManager.curLevel.levelType == LevelType.PickUpCollection ) {
            rankListContainer.transform.GetChild( 0 ).Find( "Time" ).GetComponent<UILabel>().text = "[b][i]Score";
        } else {
            rankListContainer.transform.GetChild( 0 ).Find( "Time" ).GetComponent<UILabel>().text = "[b][i]Time";
        }

        // Index of the first PlayerController in rankList, left at -1 if none; only the Eliminate
        // branch reads it.
        int playerIndex = -1;
        for ( int i = 0; i < m_finishMenuContex.gameSceneManager.rankList.Count; i++ ) {
            if ( m_finishMenuContex.gameSceneManager.rankList[i] is PlayerController ) {
                playerIndex = i;
                break;
            }
        }

        for ( int i = 0; i < m_finishMenuContex.gameSceneManager.rankList.Count; i++ ) {
            Transform rankListItem = rankListContainer.transform.GetChild( i + 1 );
            rankListItem.Find( "Rank" ).GetComponent<UILabel>().text = "[5fe3ff][b][i]" + ( i + 1 ).ToString();
            var tmpBg = rankListItem.Find( "bg" ).gameObject;
            string tmpName = string.Empty;
            if ( m_finishMenuContex.gameSceneManager.rankList[i] is PlayerController ) {
                tmpName = "You";
                tmpBg.SetActive( true );
            } else {
                tmpName = m_finishMenuContex.gameSceneManager.rankList[i].characterName;
                tmpBg.SetActive( false );
            }
            rankListItem.Find( "Name" ).GetComponent<UILabel>().text = "[5fe3ff][b][i]" + tmpName;

            float tmpTime = m_finishMenuContex.gameSceneManager.rankList[i].timeCost;
            // A negative time on any row after the first becomes the previous row's time plus 1 to
            // 3.1 s and is written back into rankList. E.g. a previous 42.0 gives 43.0 to 45.1,
            // and the next negative row then chains from that stored value.
            if ( tmpTime < 0 && i > 0 ) {
                tmpTime = m_finishMenuContex.gameSceneManager.rankList[i - 1].timeCost + UnityEngine.Random.Range( 1f, 3.1f );
                m_finishMenuContex.gameSceneManager.rankList[i].timeCost = tmpTime;
            }

            // In Eliminate levels only row 0 shows a time. When that row is not the player, its
            // time is the player's time plus 1 to 3.1 s, which is only displayed and not stored.
            if ( m_finishMenuContex.gameSceneManager.curLevel.levelType == LevelType.Eliminate ) {
                if ( i == 0 ) {
                    if ( i != playerIndex ) {
                        tmpTime = m_finishMenuContex.gameSceneManager.rankList[ playerIndex ].timeCost + UnityEngine.Random.Range( 1f, 3.1f );
                    }
                    rankListItem.Find( "Time" ).GetComponent<UILabel>().text = string.Format( "[5fe3ff][b][i]{0:f1}s", tmpTime );
                } else {
                    rankListItem.Find( "Time" ).GetComponent<UILabel>().text = "[5fe3ff][b][i]Eliminated";
                }
            } else if ( m_finishMenuContex.gameSceneManager.curLevel.levelType == LevelType.TimeLimited ) {
                // In time-limited levels, racers who reached the destination show their time and
                // the rest show Eliminated.
                if ( m_finishMenuContex.gameSceneManager.rankList[i].ReachDestination ) {
                    rankListItem.Find( "Time" ).GetComponent<UILabel>().text = string.Format( "[5fe3ff][b][i]{0:f1}s", tmpTime );
                } else {
                    rankListItem.Find( "Time" ).GetComponent<UILabel>().text = "[5fe3ff][b][i]Eliminated";
                }
            } else if ( m_finishMenuContex.gameSceneManager.curLevel.levelType == LevelType.Rank ) {
                rankListItem.Find( "Time" ).GetComponent<UILabel>().text = string.Format( "[5fe3ff][b][i]{0:f1}s", tmpTime );
            } else {
                // Any other level type, PickUpCollection included, writes the player's score into
                // the row.
                rankListItem.Find( "Time" ).GetComponent<UILabel>().text = string.Format( "[5fe3ff][b][i]{0}", m_finishMenuContex.gameSceneManager.player.score );
            }
        }



        m_finishMenuContex.gameSceneManager.player.controlled = false;


        Level curLevel = m_finishMenuContex.gameSceneManager.curLevel;

        // The stored value per level is a bitmask of met conditions that SetConditionStars
        // decodes.
        SetConditionStars( MSingleton<PlayerData>.Instance.levelsDictionary[curLevel.levelName] );

        // levelConditions is indexed by the same i as the labels, so each level needs at least as
        // many conditions as there are labels. The first label is green and the rest are blue.
        for ( int i = 0; i < lable_LevelCondition.Length; i++ ) {
            switch ( curLevel.levelConditions[i].conditionType ) {
                case ConditionType.FinishTheGame:
                    lable_LevelCondition[i].text = "Finish the game.[-]";
                    break;
                case ConditionType.GetXplace:
                    string placeText = string.Empty;
                    // Ordinal suffix from the value, e.g. 2 becomes "Get 2 nd place." because the
                    // format inserts spaces on both sides of the suffix.
                    if ( curLevel.levelConditions[i].value == 1 ) {
                        placeText = "st";
                    } else if ( curLevel.levelConditions[i].value == 2 ) {
                        placeText = "nd";
                    } else if ( curLevel.levelConditions[i].value == 3 ) {
                        placeText = "rd";
                    } else {
                        placeText = "th";
                    }
                    lable_LevelCondition[i].text = string.Format( "Get {0} " + placeText + " place.", curLevel.levelConditions[i].value );
                    break;
                case ConditionType.LowFlyXs:
                    lable_LevelCondition[i].text = string.Format( "Low fly {0}s.", curLevel.levelConditions[i].value );
                    break;
                case ConditionType.ThroughXCircle:
                    lable_LevelCondition[i].text = string.Format("Througth {0} circle.", curLevel.levelConditions[i].value);
                    break;
                case ConditionType.GetXScore:
                    lable_LevelCondition[i].text = string.Format( "Get {0} Score.", curLevel.levelConditions[i].value );
                    break;
                case ConditionType.FinishInXs:
                    lable_LevelCondition[i].text = string.Format("Finish in {0}s.", curLevel.levelConditions[i].value);
                    break;
                default:
                    break;
            }
            if(i == 0) {
                lable_LevelCondition[i].color = new Color( 47f / 255f, 1, 0f / 255f );
            } else {
                lable_LevelCondition[i].color = new Color( 0, 181f / 255f, 253f / 255f );
            }
        }


        // Level types not listed here leave the icon sprite unchanged.
        switch ( curLevel.levelType ) {
            case LevelType.Rank:
                sprite_LevelType.spriteName = "Icon_speed";
                break;
            case LevelType.PickUpCollection:
                sprite_LevelType.spriteName = "Icon_score";
                break;
            case LevelType.Eliminate:
                sprite_LevelType.spriteName = "Icon_knockout";
                break;
            case LevelType.TimeLimited:
                sprite_LevelType.spriteName = "Icon_time";
                break;
            default:
                break;
        }

        lable_CoinReward.text = m_finishMenuContex.gameSceneManager.rewardCoin.ToString();
        lable_SuperCoinReward.text = m_finishMenuContex.gameSceneManager.rewardSuperCoin.ToString();

        // A loss, or a win while the tutorial is pending, shows only Mission; a win after the
        // tutorial shows only Next.
        btn_Mission.SetActive( !win || isFirstLevelBeginnerGuidComplete == 0 );
        btn_Next.SetActive( win && isFirstLevelBeginnerGuidComplete == 1 );

        // Hidden on entry; OnResume shows it again while the first-level guide is pending, to
        // spotlight Mission.
        fullScreenMask.gameObject.SetActive( false );

        beginner_tips.gameObject.SetActive( false );

        // The else-if chain marks at most one type guide per entry: the first type whose flag is
        // still 0 and which matches this level.
        int isEliminateBeginnerGuideComplete = PlayerPrefs.GetInt( "isEliminateBeginnerGuideComplete", 0 );
        int isScoreCollectionBeginnerGuideComplete = PlayerPrefs.GetInt( "isScoreCollectionBeginnerGuideComplete", 0 );
        int isLimitedTimeBeginnerGuideComplete = PlayerPrefs.GetInt( "isLimitedTimeBeginnerGuideComplete", 0 );

        if ( isEliminateBeginnerGuideComplete == 0 && m_finishMenuContex.gameSceneManager.curLevel.levelType == LevelType.Eliminate ) {
            PlayerPrefs.SetInt( "isEliminateBeginnerGuideComplete", 1 );
        } else if ( isScoreCollectionBeginnerGuideComplete == 0 && m_finishMenuContex.gameSceneManager.curLevel.levelType == LevelType.PickUpCollection ) {
            PlayerPrefs.SetInt( "isScoreCollectionBeginnerGuideComplete", 1 );
        } else if ( isLimitedTimeBeginnerGuideComplete == 0 && m_finishMenuContex.gameSceneManager.curLevel.levelType == LevelType.TimeLimited ) {
            PlayerPrefs.SetInt( "isLimitedTimeBeginnerGuideComplete", 1 );
        }
    }

    /// <summary>
    /// Hides the feature view that the completion callback may have shown; deactivating the object
    /// also fires OnDisable, which drops the coin handlers.
    /// </summary>
    public override void OnExit( BaseContext context ) {
        base.OnExit( context );
        Platform.HideFeatureView();
        gameObject.SetActive( false );
    }

    /// <summary>
    /// Runs on exit and when the scene is left with the results still shown, so the balance
    /// handlers added in OnEnter never outlive this view.
    /// </summary>
    private void OnDisable() {
        MSingleton<PlayerData>.Instance.OnCoinChangeEvent -= this.OnCoinChange;
        MSingleton<PlayerData>.Instance.OnSuperCoinChangeEvent -= this.OnSuperCoinChange;
    }

    /// <summary>
    /// Re-enables the buttons after an overlay returns control. While the first-level guide is
    /// pending, Mission is the only option and is drawn above the mask at depth +1, with its first
    /// child at +2. The tip label goes at +2 and its first child at +1, so both render over the
    /// mask.
    /// </summary>
    public override void OnResume( BaseContext context ) {
        base.OnResume( context );

        isFirstLevelBeginnerGuidComplete = PlayerPrefs.GetInt( "isFirstLevelBeginnerGuidComplete", 0 );

        ActiveButtons();

        if ( isFirstLevelBeginnerGuidComplete == 0 ) {
            btn_Mission.GetComponent<Collider>().enabled = true;
            btn_Mission.SetActive( true );
            btn_Next.SetActive( false );
            fullScreenMask.gameObject.SetActive( true );

            btn_Mission.GetComponent<UIWidget>().depth = fullScreenMask.depth + 1;
            btn_Mission.transform.GetChild( 0 ).GetComponent<UIWidget>().depth = fullScreenMask.depth + 2;

            MSingleton<FlurryAnalysis>.Instance.TutorialShowEvent( "09" );
            beginner_tips.gameObject.SetActive( true );

            beginner_tips.GetComponent<UILabel>().depth = fullScreenMask.depth + 2;
            beginner_tips.transform.GetChild( 0 ).GetComponent<UIWidget>().depth = fullScreenMask.depth + 1;
        } else {

        }
    }

    public override void OnPause( BaseContext context ) {
        base.OnPause( context );
    }

    /// <summary>
    /// Reports the restart under the win or fail event, depending on the result.
    /// </summary>
    public void OnRetryBtnClick() {
        if ( win ) {
            MSingleton<FlurryAnalysis>.Instance.WinRestartEvent( m_finishMenuContex.gameSceneManager.curLevel.levelName );
        } else {
            MSingleton<FlurryAnalysis>.Instance.FailRestartEvent( m_finishMenuContex.gameSceneManager.curLevel.levelName );
        }
        AudioManager.Instance.PlayBtnClick();
        btn_Retry.transform.DOShakeScale( .2f, .3f, 10, 90, true );

        // The scene manager is captured first because the stack is emptied before it is used,
        // after which PeekOrNull returns null; this assumes a FinishMenuContex is on top.
        var gsm = ( (FinishMenuContex)MSingleton<ContextManager>.Instance.PeekOrNull() ).gameSceneManager;

        // Resets timeScale to 1 so the default, time-scaled fade tween advances and the restarted
        // level runs at normal speed.
        Time.timeScale = 1f;

        // Fades from the current alpha to 1 over 0.3 s, then pops every context. DestroyImmediate
        // removes the old player within the same frame, before OnEnter rebuilds the level.
        DOTween.To( () => {
            return m_cameraFade.GetFadeAlpha();
        }, ( float v ) => {
            m_cameraFade.SetFadeTexAlpha( v );
        }, 1, 0.3f ).OnComplete( () => {
            while ( MSingleton<ContextManager>.Instance.PeekOrNull() != null ) {
                MSingleton<ContextManager>.Instance.Pop();
            }

            DestroyImmediate( gsm.player.gameObject );
            gsm.OnEnter();
        } );
    }

    public void OnMainMenuBtnClick() {
        AudioManager.Instance.PlayBtnClick();
        // Stores the next level on a win before leaving; the full-screen-at-main-menu flag is
        // cleared after the switch call.
        UpdateSelectedLevel();
        btn_MainMenu.transform.DOShakeScale( .2f, .3f, 10, 90, true );

        MSingleton<SceneSwitcher>.Instance.ChangeScene( SceneEnum.StartScene );

        MSingleton<PlayerSelectedInfo>.Instance.showFullScreenSmallAtMainMenu = false;
    }

    public void OnNextBtnClick() {
        AudioManager.Instance.PlayBtnClick();
        btn_Next.transform.DOShakeScale( .2f, .3f, 10, 90, true );

        // Uses the same restart path as Retry with the next level saved. If the next terrain is
        // unlocked instead, it switches to that terrain's scene, and unknown terrain names switch
        // nothing. If neither holds, the click only plays sound and shakes.
        if ( m_finishMenuContex.gameSceneManager.isNextLevelUnlock ) {
            MSingleton<PlayerData>.Instance.usedLevel = m_finishMenuContex.gameSceneManager.nextLevelName;
            MSingleton<PlayerData>.Instance.Save();

            Time.timeScale = 1f;

            DOTween.To( () => {
                return m_cameraFade.GetFadeAlpha();
            }, ( float v ) => {
                m_cameraFade.SetFadeTexAlpha( v );
            }, 1, 0.3f ).OnComplete( () => {
                while ( MSingleton<ContextManager>.Instance.PeekOrNull() != null ) {
                    MSingleton<ContextManager>.Instance.Pop();
                }
                DestroyImmediate( m_finishMenuContex.gameSceneManager.player.gameObject );
                m_finishMenuContex.gameSceneManager.OnEnter();
            } );
        } else if ( m_finishMenuContex.gameSceneManager.isNextTerrainUnlock ) {
            MSingleton<PlayerData>.Instance.usedLevel = m_finishMenuContex.gameSceneManager.nextLevelName;
            MSingleton<PlayerData>.Instance.usedTerrain = m_finishMenuContex.gameSceneManager.nextTerrainName;
            MSingleton<PlayerData>.Instance.Save();

            Debug.Log( MSingleton<PlayerData>.Instance.usedTerrain );

            MSingleton<PlayerData>.Instance.Save();
            switch ( MSingleton<PlayerSelectedInfo>.Instance.SelectedTerrain.terrainName ) {
                case "Volcano":
                    MSingleton<SceneSwitcher>.Instance.ChangeScene( SceneEnum.Game_Volcano );
                    break;
                case "SnowMountain":
                    MSingleton<SceneSwitcher>.Instance.ChangeScene( SceneEnum.Game_SnowMountain );
                    break;
                case "GreenMountain":
                    MSingleton<SceneSwitcher>.Instance.ChangeScene( SceneEnum.Game_GreenMountain );
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Does nothing on a loss. It prefers an unlocked next level over an unlocked next terrain,
    /// matching OnNextBtnClick, and saves in either case.
    /// </summary>
    public void UpdateSelectedLevel() {
        if(win == false) {
            return;
        }
        if ( m_finishMenuContex.gameSceneManager.isNextLevelUnlock ) {
            MSingleton<PlayerData>.Instance.usedLevel = m_finishMenuContex.gameSceneManager.nextLevelName;
            MSingleton<PlayerData>.Instance.Save();
        } else if ( m_finishMenuContex.gameSceneManager.isNextTerrainUnlock ) {
            MSingleton<PlayerData>.Instance.usedLevel = m_finishMenuContex.gameSceneManager.nextLevelName;
            MSingleton<PlayerData>.Instance.usedTerrain = m_finishMenuContex.gameSceneManager.nextTerrainName;
            MSingleton<PlayerData>.Instance.Save();
        }
    }

    public void OnMissionBtnClick() {
        AudioManager.Instance.PlayBtnClick();

        UpdateSelectedLevel();

        // Sets the first-level guide flag once and reports the tutorial as complete, then opens
        // the select scene on its level view.
        if ( PlayerPrefs.GetInt( "isFirstLevelBeginnerGuidComplete", 0 ) == 0 ) {
            PlayerPrefs.SetInt( "isFirstLevelBeginnerGuidComplete", 1 );
            MSingleton<FlurryAnalysis>.Instance.TutorialCompleteEvent( "09" );
        }
        btn_Mission.transform.DOShakeScale( .2f, .3f, 10, 90, true );
        MSingleton<PlayerSelectedInfo>.Instance.selectSceneStartView = SelectSceneStartView.Level;
        MSingleton<SceneSwitcher>.Instance.ChangeScene( SceneEnum.SelectScene );


    }

    private void OnCoinChange( int value ) {
        lable_Coin.text = value.ToString();
    }

    private void OnSuperCoinChange( int value ) {
        lable_SuperCoin.text = value.ToString();
    }

    /// <summary>
    /// Bit i of progress lights star i, e.g. 5 (binary 101) colors stars 0 and 2; a zero progress
    /// leaves every star empty, just as the general loop would.
    /// </summary>
    private void SetConditionStars( int progress ) {
        if ( progress == 0 ) {
            for ( int i = 0; i < sprite_ConditionStars.Length; i++ ) {
                sprite_ConditionStars[i].spriteName = "Star_small_empty";
            }
        } else {
            for ( int i = 0; i < sprite_ConditionStars.Length; i++ ) {
                if ( ( progress & (int)Mathf.Pow( 2, i ) ) == (int)Mathf.Pow( 2, i ) ) {
                    sprite_ConditionStars[i].spriteName = "Star_small_color";
                } else {
                    sprite_ConditionStars[i].spriteName = "Star_small_empty";
                }
            }
        }
    }

    public void ActiveButtons() {
        SetBtnState( true );
    }

    public void DeactiveButtons() {
        SetBtnState( false );
    }

    /// <summary>
    /// Only the colliders toggle, so the buttons stay visible but ignore clicks while disabled.
    /// </summary>
    private void SetBtnState(bool state) {
        btn_MainMenu.GetComponent<Collider>().enabled = state;
        btn_Mission.GetComponent<Collider>().enabled = state;
        btn_Next.GetComponent<Collider>().enabled = state;
        btn_Retry.GetComponent<Collider>().enabled = state;
    }
}
