/*
 * Analytics facade reached through Instance. Each public method logs one event by passing
 * Platform.FlurryLogEventMap a fixed category title, a fixed event name and one string detail. The
 * categories cover level progress, currency charges, store purchases, LTO offers, UI views and
 * tutorials. No state is kept between calls, so the methods can be called in any order.
 */
using UnityEngine;

public class FlurryAnalysis
{
	#region Constant
    /// <summary>
    /// Category titles, sent as the first argument so that events group by area.
    /// </summary>
    private const string Title_Level = "Level";
    private const string Title_Charge = "Charge";
    private const string Title_Store = "Store";
    private const string Title_LTO = "LTO";
    private const string Title_View = "View";
    private const string Title_Tutorial = "Tutorial";

    /// <summary>
    /// Level event names; each level method pairs one of these with the level id it receives.
    /// </summary>
    private const string Name_Level_Start = "Level_Start";
    private const string Name_Level_FirstWin = "Level_FirstWin";
    private const string Name_Level_FirstPlay = "Level_FirstPlay";
    private const string Name_Level_Win = "Level_Win";
    private const string Name_Level_Fail = "Level_Fail";
    private const string Name_Level_WinRestart = "Level_WinRestart";
    private const string Name_Level_FailRestart = "Level_FailRestart";
    private const string Name_Level_Die = "Level_Die";
    private const string Name_Level_Pause = "Level_Pause";

    /// <summary>
    /// Charge event names, logged together with the purchased sku id.
    /// </summary>
    private const string Name_Charge_Coin = "Charge_Coin";
    private const string Name_Charge_SuperCoin = "Charge_SuperCoin";

    /// <summary>
    /// The string values, not the constant identifiers, are what reach the analytics log, so
    /// renaming a constant changes nothing that is recorded.
    /// </summary>
    private const string Name_Store_PuechaseHelmet = "Purchase_Helmet";
    private const string Name_Store_PuechaseSuit = "Purchase_Suit";
    private const string Name_Store_PuechaseTail = "Purchase_Tail";
    private const string Name_Store_UpgradeSuit = "Upgrade_Suit";

    /// <summary>
    /// LTO event names; LTO_Level is logged with a level id rather than an LTO id.
    /// </summary>
    private const string Name_LTO_Show = "LTO_Show";
    private const string Name_LTO_Buy = "LTO_Buy";
    private const string Name_LTO_Success = "LTO_Success";
    private const string Name_LTO_Level = "LTO_Level";

    /// <summary>
    /// View event names; two of them are logged with a fixed detail string because their methods
    /// take no argument.
    /// </summary>
    private const string Name_View_MoreGameClick = "More_Game_Click";
    private const string Name_View_DailyBonus = "Daily_Bonus";
    private const string Name_View_AdsShow = "Ads_Show";

    private const string Name_Tutorial_Show = "Tutorial_Show";
    private const string Name_Tutorial_Complete = "Tutorial_Complete";
	#endregion

	/// <summary>
	/// Returns the instance kept by MSingleton; the private constructor stops other code from
	/// calling new.
	/// </summary>
	public static FlurryAnalysis Instance { get { return QuavaVan.MSingleton<FlurryAnalysis>.Instance; } }

	private FlurryAnalysis()
	{
	}

	#region Event
	public void StartLevelEvent(string levelid)
	{
		// The level id is passed through unchanged as the event's detail value.
		Platform.FlurryLogEventMap(Title_Level, Name_Level_Start, levelid);
	}

	public void FirstWinEvent(string levelid)
	{
		Platform.FlurryLogEventMap(Title_Level, Name_Level_FirstWin, levelid);
	}
	
	public void FirstPlayEvent(string levelid)
	{
		Platform.FlurryLogEventMap(Title_Level, Name_Level_FirstPlay, levelid);
	}
	
	public void WinEvent(string levelid)
	{
		Platform.FlurryLogEventMap(Title_Level, Name_Level_Win, levelid);
	}
	
	public void FailEvent(string levelid)
	{
		Platform.FlurryLogEventMap(Title_Level, Name_Level_Fail, levelid);
	}
	
	public void WinRestartEvent(string levelid)
	{
		Platform.FlurryLogEventMap(Title_Level, Name_Level_WinRestart, levelid);
	}
	
	public void FailRestartEvent(string levelid)
	{
		Platform.FlurryLogEventMap(Title_Level, Name_Level_FailRestart, levelid);
	}
	
	public void DieEvent(string levelid)
	{
		Platform.FlurryLogEventMap(Title_Level, Name_Level_Die, levelid);
	}
	
	public void PauseEvent(string levelid)
	{
		Platform.FlurryLogEventMap(Title_Level, Name_Level_Pause, levelid);
	}

    /// <summary>
    /// Same shape as the level events, with the sku id as the detail.
    /// </summary>
    public void CoinChargeEvent(string skuId)
    {
        Platform.FlurryLogEventMap(Title_Charge, Name_Charge_Coin, skuId);
    }

    public void SuperCoinChargeEvent(string skuId)
    {
        Platform.FlurryLogEventMap(Title_Charge, Name_Charge_SuperCoin, skuId);
    }

    /// <summary>
    /// Store events record which item id was bought or upgraded.
    /// </summary>
    public void PurchaseHelmetEvent(string helmetid)
    {
        Platform.FlurryLogEventMap(Title_Store, Name_Store_PuechaseHelmet, helmetid);
    }

    public void PurchaseSuitEvent(string suitid)
    {
        Platform.FlurryLogEventMap(Title_Store, Name_Store_PuechaseSuit, suitid);
    }

    public void PurchaseTailEvent(string tailid)
    {
        Platform.FlurryLogEventMap(Title_Store, Name_Store_PuechaseTail, tailid);
    }

    public void UpgradeSuitEvent(string suitid)
    {
        Platform.FlurryLogEventMap(Title_Store, Name_Store_UpgradeSuit, suitid);
    }

    public void ShowLTOEvent(string LTOid)
    {
        Platform.FlurryLogEventMap(Title_LTO, Name_LTO_Show, LTOid);
    }

    public void BuyLTOEvent(string LTOid)
    {
        Platform.FlurryLogEventMap(Title_LTO, Name_LTO_Buy, LTOid);
    }

    public void SuccessLTOEvent(string LTOid)
    {
        Platform.FlurryLogEventMap(Title_LTO, Name_LTO_Success, LTOid);
    }

    public void LTOLevelEvent(string levelid)
    {
        Platform.FlurryLogEventMap(Title_LTO, Name_LTO_Level, levelid);
    }

    public void MoreGameClickEvent()
    {
        // Literal detail, because the method receives no parameter.
        Platform.FlurryLogEventMap(Title_View, Name_View_MoreGameClick, "More Game");
    }

    /// <summary>
    /// The day number is taken as a string and passed on as it is.
    /// </summary>
    public void DailyBonusClickEvent(string dayNum)
    {
        Platform.FlurryLogEventMap(Title_View, Name_View_DailyBonus, dayNum);
    }

    public void AdsShowEvent()
    {
        Platform.FlurryLogEventMap(Title_View, Name_View_AdsShow, "Ads");
    }

    /// <summary>
    /// The tutorial index arrives as text, so callers convert any number before calling.
    /// </summary>
    public void TutorialShowEvent(string tutorialIndex)
    {
        Platform.FlurryLogEventMap(Title_Tutorial, Name_Tutorial_Show, tutorialIndex);
    }

    public void TutorialCompleteEvent(string tutorialIndex)
    {
        Platform.FlurryLogEventMap(Title_Tutorial, Name_Tutorial_Complete, tutorialIndex);

    }
	#endregion
}
