/*
 * Runs the main menu screen. On entry it picks which badges, tutorial overlays and automatic
 * popups to show from PlayerPrefs flags, PlayerData stats, network access and the Platform bonus
 * count, and it starts a special-sale countdown that ticks once per second. Button handlers play a
 * click sound and a tween, then push a context or, for Play and Store, fade out and switch to the
 * select scene. OnResume recomputes the badges, and OnPause and OnExit hide the feature view.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
using QuavaVan;
using UICommon;

//主界面
public class MainMenuView : BaseView
{
    /// <summary>
    /// One day in DateTime ticks: 10,000,000 ticks per second times 86,400 seconds gives
    /// 864,000,000,000.
    /// </summary>
    private const long DAY = 864000000000L; 
	public UISprite sprite_AchievementTip;
    public UISprite sprite_DailyBonusTip;
	public UISprite sprite_MoreGameTip;
	
	public UISprite btn_Play;
	public UISprite btn_Store;
	public Transform btn_setting;
    public Transform btn_achievement;
    public Transform btn_dailybonus;
    public Transform btn_specialsell;
	public Transform btn_moregame;

	public UILabel beginner_welcome;
    public UILabel label_specialSell;

	public UISprite beginner_Hand;
	public Transform sprite_setting;
	private Fading fading;
	
    public override void OnEnter (BaseContext context)
    {
        // Looked up by name on every entry; PlayBtnDelay and StoreBtnDelay use it to fade the
        // screen out before the scene changes.
        fading = GameObject.Find("Fade").GetComponent<Fading>();
		base.OnEnter (context);
		MainMenuContext mainMenuContext = (MainMenuContext)context;
	    // The badge shows when any achievement named in canReveiveAchievement has a tier that is
	    // reached and not yet claimed.
	    bool receive = canReveiveAchievement();
	    sprite_AchievementTip.gameObject.SetActive(receive);

	    int isFirstOpen = PlayerPrefs.GetInt("isFirstLevelBeginnerGuidComplete", 0);
        int fisrtTimeOpen = PlayerPrefs.GetInt("isFirstOpen", 0);
        int isMoreGameClick = PlayerPrefs.GetInt("isMoreGameClick", 0);
        // The more-games badge needs three things: the first-level guide finished, network access,
        // and no recorded more-games click. OnResume checks the same thing without the guide
        // condition.
        if (isFirstOpen == 1 && Platform.CheckNetworkAccess() &&isMoreGameClick == 0)
        {
            sprite_MoreGameTip.gameObject.SetActive(true);
	    }
	    else
        {
            sprite_MoreGameTip.gameObject.SetActive(false);
	    }

        // A flag of 0 means the first-level guide is not finished, so the tutorial overlay stays
        // up. Otherwise the hand, mask and welcome label are hidden.
        if (isFirstOpen == 0)
	    {
	        MSingleton<PlayerSelectedInfo>.Instance.isPlayingTutorial = true;

	        // Depths are stacked above fullScreenMask so the tutorial widgets draw over it. The
	        // button and welcome label get mask+1, the button's child +2, the hand +3 and the
	        // hand's child +4.
	        btn_Play.depth = fullScreenMask.depth+1;
	        btn_Play.transform.GetChild(0).GetComponent<UIWidget>().depth = fullScreenMask.depth + 2;

	        beginner_welcome.depth = fullScreenMask.depth+1;
	        beginner_welcome.transform.localScale = Vector3.zero;
            beginner_welcome.transform.DOScale(Vector3.one, 2).SetEase(Ease.OutQuint);

	        MSingleton<FlurryAnalysis>.Instance.TutorialShowEvent("01");
            beginner_Hand.depth = fullScreenMask.depth + 3;
            beginner_Hand.transform.GetChild(0).GetComponent<UIWidget>().depth = fullScreenMask.depth + 4;
	    }
	    else
	    {
	        beginner_Hand.gameObject.SetActive(false);
	        fullScreenMask.gameObject.SetActive(false);
	        beginner_welcome.gameObject.SetActive(false);
	    }


		if (mainMenuContext.showFullScreenSmall)
		{
			Platform.ShowFullScreenSmall();
		}

		if (PlayerPrefs.GetInt("isRatingShow", 0) == 1)
		{
			Platform.ShowFeatureView();
		}

        // The return value is discarded here. currentSpecialSell is read only after this call, the
        // same order OnSpecialSellBtnClick uses.
        MSingleton<SpecialSell>.Instance.GetTimeOnSaleLeft();
        if (MSingleton<SpecialSell>.Instance.currentSpecialSell == SpecialSellType.None)
        {
            btn_specialsell.gameObject.SetActive(false);
        }

        // A negative time left hides the button. Zero or more starts ShowSpecialSell at once and
        // then every second, and that method hides the button and cancels the repeat once time
        // runs out.
        if (MSingleton<SpecialSell>.Instance.GetTimeOnSaleLeft() < 0)
	    {
            btn_specialsell.gameObject.SetActive(false);
	    }
	    else
	    {
            //显示时间
            InvokeRepeating("ShowSpecialSell", 0f, 1f);
        }

        // The badge needs the guide finished, network access and a bonus count other than -1. The
        // popup is auto-pushed in two cases: outside the tutorial with showFullScreenSmall set, or
        // during the tutorial with it unset and dailyBonusShowed false.
        if (isFirstOpen == 1 && Platform.CheckNetworkAccess() && Platform.GetBonusCount() != -1)
	    {
	         sprite_DailyBonusTip.gameObject.SetActive(true);
            if ((!MSingleton<PlayerSelectedInfo>.Instance.isPlayingTutorial && mainMenuContext.showFullScreenSmall)||
                (MSingleton<PlayerSelectedInfo>.Instance.isPlayingTutorial && !mainMenuContext.showFullScreenSmall && !MSingleton<PlayerSelectedInfo>.Instance.dailyBonusShowed))
	        {
                MSingleton<ContextManager>.Instance.Push(new DailyBonusContex());
	        }
	    }
	    else
	    {
	        sprite_DailyBonusTip.gameObject.SetActive(false);
	    }

        // Ticks of the last automatic special-sale popup, stored as a string. The default "0"
        // parses to 0, which means it was never shown.
        var saleTime = long.Parse(PlayerPrefs.GetString("SaleShowTimeMainMenu", "0"));

	    // This requires a bonus count of exactly -1, the opposite of the daily-bonus condition
	    // above. For a given bonus count, only one of the two automatic popups can trigger.
	    if (isFirstOpen == 1 && mainMenuContext.showFullScreenSmall && Platform.GetBonusCount() == -1)
	    {
	        if (!MSingleton<PlayerData>.Instance.purchaseFistSell || !MSingleton<PlayerData>.Instance.purchaseSecondSell)
	        {
	            // The popup shows at most once per DAY. For example, a time stored 12 hours ago
	            // gives 432,000,000,000 ticks, which is below DAY, so it is skipped. The new time
	            // is saved before the push.
	            if (DateTime.Now.Ticks - saleTime >= DAY || saleTime == 0)
	            {
	                PlayerPrefs.SetString("SaleShowTimeMainMenu", DateTime.Now.Ticks.ToString());
                    MSingleton<ContextManager>.Instance.Push(new SpecialSellContext());
	            }
	        }
	    }

        DoMainMenuAnimation();
	}
    /// <summary>
    /// Leaving or pausing the menu hides the feature view that OnEnter or OnResume may have shown.
    /// </summary>
    public override void OnExit(BaseContext context)
    {
        Platform.HideFeatureView();
    }
    public override void OnPause(BaseContext context)
    {
        Platform.HideFeatureView();
    }
    /// <summary>
    /// Re-evaluates the badges when the menu comes back on top. The special-sale button and the
    /// automatic popups are not reconsidered here.
    /// </summary>
    public override void OnResume(BaseContext context)
    {
	    sprite_AchievementTip.gameObject.SetActive(canReveiveAchievement());

	      int isFirstOpen = PlayerPrefs.GetInt("isFirstOpen", 0);
	     int isMoreGameClick = PlayerPrefs.GetInt("isMoreGameClick", 0);
	     if (Platform.CheckNetworkAccess() && isMoreGameClick == 0)
	     {
	         sprite_MoreGameTip.gameObject.SetActive(true);
	     }
	     else
	     {
	         sprite_MoreGameTip.gameObject.SetActive(false);
	     }
        if (PlayerPrefs.GetInt("isRatingShow", 0) == 1)
        {
            Platform.ShowFeatureView();
        }
	    if (Platform.GetBonusCount() != -1 && Platform.CheckNetworkAccess())
	    {
	        sprite_DailyBonusTip.gameObject.SetActive(true);
        }
	    else
	    {
	        sprite_DailyBonusTip.gameObject.SetActive(false);
        }
	}
    
    void DoMainMenuAnimation()
	{
	}



    /// <summary>
    /// The tutorial event fires only while the guide flag is still 0. This handler does not change
    /// that flag.
    /// </summary>
    public void OnPlayeBtnClick()
    {
        if (PlayerPrefs.GetInt("isFirstLevelBeginnerGuidComplete", 0) == 0)
        {
            MSingleton<FlurryAnalysis>.Instance.TutorialCompleteEvent("01");
        }

        AudioManager.Instance.PlayBtnClick();
        btn_Play.transform.DOShakeScale(.5f, .5f, 10, 90, true);
        StartCoroutine(PlayBtnDelay());
    }

    /// <summary>
    /// Waits for the fade duration that BeginFade returns. It then sets the Terrain start view
    /// before popping this context and changing scene.
    /// </summary>
    IEnumerator PlayBtnDelay()
    {
        fading.fadeSpeed = 0.8f;
        float delay = fading.BeginFade(+1);
        yield return new WaitForSeconds(delay);
        MSingleton<PlayerSelectedInfo>.Instance.selectSceneStartView = SelectSceneStartView.Terrain;
        MSingleton<ContextManager>.Instance.Pop();
        MSingleton<SceneSwitcher>.Instance.ChangeScene(SceneEnum.SelectScene);
    }

    public void OnStoreBtnClick()
    {
        AudioManager.Instance.PlayBtnClick();
        btn_Store.transform.DOShakeScale(.5f, .5f, 10, 90, true);
        StartCoroutine(StoreBtnDelay());
	}

    IEnumerator StoreBtnDelay()
    {
	    fading.fadeSpeed = 0.8f;
        float delay = fading.BeginFade(+1);
        yield return new WaitForSeconds(delay);
        MSingleton<PlayerSelectedInfo>.Instance.selectSceneStartView = SelectSceneStartView.Suit;
        MSingleton<ContextManager>.Instance.Pop();
        MSingleton<SceneSwitcher>.Instance.ChangeScene(SceneEnum.SelectScene);
    }

    //设置
    public void OnSettingBtnClick()
    {
        AudioManager.Instance.PlayBtnClick();
        // Adds -90 degrees about Z to the icon's current angles over 0.3 s on each click.
        btn_setting.DOLocalRotate(btn_setting.eulerAngles + new Vector3(0, 0, -(90)), 0.3f,RotateMode.Fast);
        MSingleton<ContextManager>.Instance.Push(new OptionMenuContext());
    }


    public void OnMoreGameBtnClick()
    {
		AudioManager.Instance.PlayBtnClick();
	    // The click is recorded only with network access, so the badge keeps showing after an
	    // offline click.
	    if (Platform.CheckNetworkAccess())
	    {
	        PlayerPrefs.SetInt("isMoreGameClick", 1);
	    }
		MSingleton<FlurryAnalysis>.Instance.MoreGameClickEvent();

        btn_moregame.DOShakeScale(0.2f, 0.3f, 10, 90, true);
		Platform.ShowMoreGames();
	}


    /// <summary>
    /// When focus returns and a click has been recorded, the badge is hidden.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (PlayerPrefs.GetInt("isMoreGameClick", 0) == 1 && focus)
        {
            sprite_MoreGameTip.gameObject.SetActive(false);
        }
    }

    //成就
    public void OnAchieveBtnClick()
    {
		AudioManager.Instance.PlayBtnClick();
        var achieve = new AchievementContext(true);
	    achieve.btn_achievementPos = sprite_AchievementTip.transform.parent.localPosition;
        btn_achievement.DOShakeScale(0.2f, 0.3f, 10, 90, true);
        MSingleton<ContextManager>.Instance.Push(achieve);
    }

    public void OnBonusBtnClick()
    {
        AudioManager.Instance.PlayBtnClick();
        // Without network the handler shows a toast and returns before any tween or push.
        if (!Platform.CheckNetworkAccess())
        {
            Platform.ToastShort("Network needed");
            return;
        }
        btn_dailybonus.DOShakeScale(0.2f, 0.3f, 10, 90, true);
        MSingleton<ContextManager>.Instance.Push(new DailyBonusContex());
    }

	/// <summary>
	/// Loads the database from Resources on every call. It returns true at the first achievement
	/// whose matching PlayerData stat reaches an unclaimed tier, and names missing from the switch
	/// are never checked.
	/// </summary>
	bool canReveiveAchievement()
	{
        AchievementDatabase achvDB = Resources.Load("Databases/AchievementDatabase") as AchievementDatabase;

        for (int i = 0; i < achvDB.AchievementList.Count; i++)
        {
            Achievement achievement = achvDB.AchievementList[i];
            int claimedMask = 0;

            // claimedMask is a bitmask of claimed tiers and stays 0 when the player has no record for
            // this achievement.
            if (MSingleton<PlayerData>.Instance.achievementsDictionary.ContainsKey(achievement.name))
            {
                claimedMask = MSingleton<PlayerData>.Instance.achievementsDictionary[achievement.name];
            }

            // The name picks which stat is compared with the tier targets. Collector achievements
            // use the size of the owned collections.
            switch (achievement.name)
            {
                case "Wingsuit Lover":
                    if (canReceive(achievement, MSingleton<PlayerData>.Instance.flyTimes, claimedMask))
                    {
                            return true;
                    }
                    break;
                case "Acrobats Master":
                    if (canReceive(achievement, MSingleton<PlayerData>.Instance.passRingNumber, claimedMask))
                    {
                            return true;
                    }
                    break;
                case "Extreme Fanatics":
                    if (canReceive(achievement, MSingleton<PlayerData>.Instance.scoreInPickUpCollection, claimedMask))
                    {
	                        return true;
	                    
	                }
	                break;
	            case "Star Collectors":
	                if (canReceive(achievement, MSingleton<PlayerData>.Instance.starsNumber, claimedMask))
	                {
	                        return true;
	                    
	                }
	                break;
	            case "Wingsuit Collectors":
	                if (canReceive(achievement, MSingleton<PlayerData>.Instance.suitsDictionary.Count, claimedMask))
	                {
	                        return true;
	                    
	                }
	                break;
	            case "Helmet Collectors":
	                if (canReceive(achievement, MSingleton<PlayerData>.Instance.helmets.Count, claimedMask))
	                {
	                        return true;
	                    
	                }
	                break;
	            case "Smoke Line Collectors":
	                if (canReceive(achievement, MSingleton<PlayerData>.Instance.handTrails.Count, claimedMask))
	                {
	                        return true;
	                    
	                }
	                break;
	            case "Perfect Wingsuit":
	                if (canReceive(achievement, MSingleton<PlayerData>.Instance.suitUpgradeTimes, claimedMask))
	                {
	                        return true;
	                    
	                }
	                break;
	            case "Gold Tycoon":
	                if (canReceive(achievement, MSingleton<PlayerData>.Instance.Coins, claimedMask))
	                {
	                        return true;
	                    
	                }
	                break;
	        }
	    }
	    return false;
	}

    /// <summary>
    /// Checks tiers 0 to 2; bit i of claimedMask marks tier i as claimed. For example, with
    /// claimedMask = 3 and value at least the tier-2 target, only tier 2 (bit 4) qualifies.
    /// </summary>
    bool canReceive(Achievement achieve, int value, int claimedMask)
    {
        // Tiers 0, 1 and 2 map to bits 1, 2 and 4. The loop returns at the first tier whose target
        // is met and whose bit is clear, and it needs achievementLevelsArray to hold at least
        // three entries.
        for (int i = 0; i < 3; i++)
        {
            if (achieve.achievementLevelsArray[i].target <= value &&
                (claimedMask & (int) Mathf.Pow(2, i)) == 0)
            {
                return true;
            }
        }
        return false;
    }

    private void ShowSpecialSell()
    {
        var left = (MSingleton<SpecialSell>.Instance.GetTimeOnSaleLeft());
        
        // At zero or below the button is hidden. CancelInvoke stops every repeating call on this
        // component, which ends the countdown.
        if (left <= 0)
        {
            btn_specialsell.gameObject.SetActive(false);
            CancelInvoke();
            return;
        }

        // Splits the seconds left into hours, minutes and seconds without zero padding. For
        // example, 3725 gives h = 1, m = 2, s = 5, shown as "1:2:5" after the NGUI bold tag.
        int h = (int)(left / 3600);
        int m = (int)((left - h * 3600) / 60);
        int s = (int)(left - h * 3600 - m * 60);
        label_specialSell.text = string.Format("[b]{0}:{1}:{2}", h, m, s);
    }

    public void OnSpecialSellBtnClick()
    {
        AudioManager.Instance.PlayBtnClick();
        // A click needs both network access and an active sale; without either, the handler ends
        // after the click sound.
        if (!Platform.CheckNetworkAccess())
        {
            Platform.ToastShort("Nextwork need");
            return;
        }
        MSingleton<SpecialSell>.Instance.GetTimeOnSaleLeft();
        if (MSingleton<SpecialSell>.Instance.currentSpecialSell == SpecialSellType.None)
        {
            return;
        }

        btn_specialsell.DOShakeScale(0.2f, 0.3f, 10, 90, true);
        MSingleton<ContextManager>.Instance.Push(new SpecialSellContext());
    }
}
