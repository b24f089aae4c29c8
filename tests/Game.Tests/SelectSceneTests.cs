/*
 * Walks through the select scene's terrain, level and character screens by tapping UI paths and
 * reading the printed screen tree. To reach each case, the tests set balances and unlocks directly
 * on PlayerData. ToTerrainSelect and ToCharacterSelect build on Fresh.ToMainMenu, so every test
 * begins with a new save. Purchases are completed by calling Platform.Instance.OnPurchaseSuccess
 * directly, and Fresh.Restart checks what a second run keeps.
 */
using QuavaVan;
using UnityEngine;
using Xunit;

public class SelectSceneTests
{
    /// <summary>
    /// Path prefixes of the three select screens. The character prefix already includes the Panel
    /// node.
    /// </summary>
    const string Terrain = "UI Root/TerrainSelectView/";
    const string Level = "UI Root/LevelSelectView/";
    const string Character = "UI Root/CharacterSelectView/Panel/";

    /// <summary>
    /// The instance is looked up on every read because Fresh destroys the PlayerData singleton at
    /// each start. A cached reference would still point at the old one after the Restart in the
    /// character test.
    /// </summary>
    static PlayerData Data
    {
        get { return MSingleton<PlayerData>.Instance; }
    }

    static string ToTerrainSelect()
    {
        Fresh.ToMainMenu();
        // Five seconds cover the loading scene between the start scene and the select scene.
        return Fresh.Run("tap UI Root/MainMenuView/Btn_Play", "wait 5", "screen");
    }

    static string ToCharacterSelect()
    {
        ToTerrainSelect();
        // On a new save, Next on the terrain screen picks Green Mountain and the level screen's
        // Next opens the character screen. The last wait of 1.5 seconds lets that screen finish
        // entering before it is printed.
        return Fresh.Run("tap " + Terrain + "Btn_Next", "wait 1", "tap " + Level + "Describe/Btn_Next", "wait 1.5", "screen");
    }

    [Fact]
    public void TerrainSelectBrowsesUnlocksChoosesAndGoesBack()
    {
        string screen = ToTerrainSelect();
        Assert.Contains("Name \"[b][i]Green Mountain\"", screen);
        Assert.Contains("Label \"[b]0/9\"", screen);

        // A new save owns only Green Mountain, so one step to the right shows a locked terrain
        // with no Next button.
        screen = Fresh.Run("tap " + Terrain + "Btn_Right", "screen");
        Assert.Contains("Snow Mountain", screen);
        Assert.Contains("Lock [Icon_lock]", screen);
        Assert.DoesNotContain("Btn_Next", screen);

        // Sixty diamonds are enough for the unlock. Afterwards the lock icon is gone and
        // SnowMountain is in terrainsDictionary.
        Data.SuperCoins = 60;
        screen = Fresh.Run("tap " + Terrain + "Btn_Unlock", "screen");
        Assert.DoesNotContain("Lock [Icon_lock]", screen);
        Assert.Contains("Label \"[b][i]10\"", screen);
        Assert.True(Data.terrainsDictionary.ContainsKey("SnowMountain"));

        // Choosing the terrain moves both usedTerrain and usedLevel into it, and the level screen
        // opens on card 2-1.
        screen = Fresh.Run("tap " + Terrain + "Btn_Next", "wait 1", "screen");
        Assert.Contains("Label \"[b][i]2-1\"", screen);
        Assert.Equal("SnowMountain", Data.usedTerrain);
        Assert.Equal("SnowMountain_Level_01", Data.usedLevel);

        screen = Fresh.Run("tap " + Level + "Btn_Back", "wait 1", "screen");
        Assert.Contains("Snow Mountain", screen);
        screen = Fresh.Run("tap " + Terrain + "Btn_Back", "wait 4", "screen");
        Assert.Contains("scene: StartScene", screen);
        Assert.Contains("MainMenuView", screen);
    }

    [Fact]
    public void TerrainUnlockWithoutDiamondsOffersTheStoreAndKeepsItLocked()
    {
        ToTerrainSelect();
        Data.SuperCoins = 99;
        // Two steps right reach Volcano. The hint asks for 1 more diamond, so with 99 the price is
        // 100; the balance and the lock are both unchanged.
        string screen = Fresh.Run("tap " + Terrain + "Btn_Right", "tap " + Terrain + "Btn_Right", "tap " + Terrain + "Btn_Unlock", "wait 1", "screen");

        Assert.Contains("You need 1 more diamonds.", screen);
        Assert.Equal(99, Data.SuperCoins);
        Assert.False(Data.terrainsDictionary.ContainsKey("Volcano"));
        screen = Fresh.Run("tap UI Root/HintWindowView/Window/Btn_Yes", "wait 1", "screen");
        Assert.Contains("SuperCoinList", screen);
    }

    [Fact]
    public void ChoosingATerrainMovesTheLevelChoiceIntoIt()
    {
        ToTerrainSelect();
        // On a new save, the level choice starts outside Green Mountain, and Next on Green
        // Mountain moves it to that terrain's first level.
        Assert.Equal("Volcano_Level_01", Data.usedLevel);

        string screen = Fresh.Run("tap " + Terrain + "Btn_Next", "wait 1", "screen");

        Assert.Equal("GreenMountain_Level_01", Data.usedLevel);
        Assert.Contains("SPEED", screen);
    }

    [Fact]
    public void LevelSelectOpenedOnTheTerrainsLastLevelHidesTheRightArrow()
    {
        ToTerrainSelect();
        // Unlocks the terrain's last level and selects it, so the level screen opens at the right
        // end with only a left arrow.
        Data.levelsDictionary["GreenMountain_Level_03"] = 0;
        Data.usedLevel = "GreenMountain_Level_03";
        string screen = Fresh.Run("tap " + Terrain + "Btn_Next", "wait 1", "screen");
        Assert.Contains("Btn_Left", screen);
        Assert.DoesNotContain("Btn_Right", screen);
    }

    [Fact]
    public void LevelSelectBrowsesUnlocksAndMovesOn()
    {
        ToTerrainSelect();
        // With the first level's entry at 5, the first card shows two colored small stars.
        Data.levelsDictionary["GreenMountain_Level_01"] = 5;
        string screen = Fresh.Run("tap " + Terrain + "Btn_Next", "wait 1", "screen");
        // Takes the text from the first card's line to the second card's line. Splitting it on the
        // star sprite name gives 3 parts when the name appears twice.
        string firstCard = screen.Substring(screen.IndexOf("0 [g1]"), screen.IndexOf("1 [g2]") - screen.IndexOf("0 [g1]"));
        Assert.Equal(3, firstCard.Split("Star_small_color").Length);

        screen = Fresh.Run("tap " + Level + "Btn_Right", "screen");
        Assert.Contains("SCORE", screen);
        Assert.Contains("Label \"[b]20[/b]\"", screen);

        // The second level costs diamonds and a new save has too few, so the hint offers the store
        // and Yes opens its diamond list.
        screen = Fresh.Run("tap " + Level + "Describe/Btn_Unlock", "wait 1", "screen");
        Assert.Contains("Not enough diamonds!", screen);
        screen = Fresh.Run("tap UI Root/HintWindowView/Window/Btn_Yes", "wait 1", "screen");
        Assert.Contains("SuperCoinList", screen);

        Data.SuperCoins = 25;
        // With 25 diamonds the unlock leaves 5, so the level cost 20. The unlocked level becomes
        // usedLevel and gains a Next button.
        screen = Fresh.Run("tap UI Root/StoreMenuView/Menu/Btn_Back", "wait 1", "tap " + Level + "Describe/Btn_Unlock", "screen");
        Assert.Equal(5, Data.SuperCoins);
        Assert.Equal("GreenMountain_Level_02", Data.usedLevel);
        Assert.Contains("Btn_Next", screen);

        LevelSelectView view = GameObject.Find("UI Root/LevelSelectView").GetComponent<LevelSelectView>();
        // Centers the third card in code. onDragFinished is then called by hand, since no drag
        // gesture runs and the describe panel only follows the centered card through that
        // callback.
        view.grid_levels.GetComponent<UICenterOnChild>().CenterOn(view.grid_levels.GetChild(2));
        view.levelScrollView.GetComponent<UIScrollView>().onDragFinished();
        screen = Fresh.Run("screen");
        Assert.Contains("TIME", screen);
        Assert.DoesNotContain("Btn_Right", screen);

        // Left returns to an unlocked level whose Next opens the character screen in place of the
        // level screen.
        screen = Fresh.Run("tap " + Level + "Btn_Left", "tap " + Level + "Describe/Btn_Next", "wait 1.5", "screen");
        Assert.Contains("CharacterSelectView", screen);
        Assert.DoesNotContain("LevelSelectView", screen);
    }

    [Fact]
    public void CharacterSelectBuysUpgradesAndStartsTheGame()
    {
        string screen = ToCharacterSelect();
        Assert.Contains("Tips \"[b][i]Let's GO!\"", screen);
        Assert.Contains("Name \"[b][i]Jack\"", screen);

        screen = Fresh.Run("tap " + Character + "Suit/Btn_Right", "frames 2", "tap " + Character + "Suit/Btn_Coin", "wait 1", "screen");
        Assert.Contains("Not enough coin!", screen);
        // A new save has 1 coin. Needing 2999 more means the next suit costs 3000, and Yes opens
        // the coin list.
        Assert.Contains("You need 2999 more coins.", screen);
        Assert.Contains("CoinList", Fresh.Run("tap UI Root/HintWindowView/Window/Btn_Yes", "wait 1", "screen"));

        Data.Coins = 4000;
        // 4000 coins minus the 3000 price leaves 1000, and the bought suit is equipped at once.
        // The upgrade then costs the 750 shown, leaving 250 and level 2 of 5.
        screen = Fresh.Run("tap UI Root/StoreMenuView/Menu/Btn_Back", "wait 1", "tap " + Character + "Suit/Btn_Coin", "screen");
        Assert.Equal(1000, Data.Coins);
        Assert.Equal("Suit_01_02", Data.usedSuit);
        Assert.Contains("Label_Price \"[b] 750\"", screen);
        Assert.Contains("Label \"[b][i]1000\"", screen);

        screen = Fresh.Run("tap " + Character + "Suit/Btn_Upgrade", "screen");
        Assert.Contains("Level \"LV.2/5\"", screen);
        Assert.Equal(250, Data.Coins);

        Data.SuperCoins = 20;
        // The helmet tab needs its toggle first. The second helmet costs all 20 diamonds and is
        // equipped.
        screen = Fresh.Run("tap " + Character + "Toggle_Helmet", "tap " + Character + "Helmet/Btn_Right", "tap " + Character + "Helmet/Btn_Diamond", "screen");
        Assert.Contains("Rookie Red", screen);
        Assert.Equal("Helmet_01_02", Data.usedHelmet);
        Assert.Equal(0, Data.SuperCoins);

        // Holding item 1 down shows its description bubble for half a second, and releasing it
        // closes the bubble before the next taps.
        screen = Fresh.Run("tap " + Character + "Helmet/Btn_Right", "press " + Character + "Helmet/1 down", "wait 0.5", "screen");
        Assert.Matches(@"Describe1 \[bubble\]\n +Label ""Speed-up rings", screen);
        Fresh.Run("press " + Character + "Helmet/1 up", "wait 0.5");

        screen = Fresh.Run("tap " + Character + "Toggle_HandTrail", "tap " + Character + "HandTrail/Btn_Right", "screen");
        Assert.Contains("Icon [HandTrail_02]", screen);
        Assert.Contains("CoinPrice \"[b]1500\"", screen);

        // GO leaves for the loading scene with the level's terrain scene as the switch target.
        // Restart then shows that the helmet choice and the suit's entry were saved.
        screen = Fresh.Run("tap " + Character + "Btn_GO", "wait 1", "screen");
        Assert.Contains("scene: LoadingScene", screen);
        Assert.Equal("Game_GreenMountain", MSingleton<SceneSwitcher>.Instance.CurrSceneName);
        Fresh.Restart();
        Assert.Equal("Helmet_01_02", Data.usedHelmet);
        Assert.Equal(1, Data.suitsDictionary["Suit_01_02"]);
    }

    [Fact]
    public void AHintAfterAThankYouWithoutYesStillOffersTheStore()
    {
        Fresh.ToMainMenu();
        // The store button leads into the select scene, where the character screen's paths can be
        // reached.
        Fresh.Run("tap UI Root/MainMenuView/Btn_Store", "wait 6");
        Platform.Instance.OnPurchaseSuccess("gift_01");
        Assert.Contains("Thanks!", Fresh.Run("wait 1", "screen"));
        Fresh.Run("tap UI Root/HintWindowView/Window/Btn_No", "wait 1", "tap UI Root/SpecialSellView/Gift/Btn_Close", "wait 1");

        // One coin guarantees a shortage even after the gift pack's coins. The hint after the
        // shortage must still offer the store even though the earlier thank-you hint was closed
        // with No.
        Data.Coins = 1;
        string screen = Fresh.Run("tap " + Character + "Suit/Btn_Right", "frames 2", "tap " + Character + "Suit/Btn_Coin", "wait 1", "screen");
        Assert.Contains("Not enough coin!", screen);
        Assert.Contains("CoinList", Fresh.Run("tap UI Root/HintWindowView/Window/Btn_Yes", "wait 1", "screen"));
    }

    [Fact]
    public void CoinButtonsOpenTheStoreAndLabelsFollowTheBalance()
    {
        ToTerrainSelect();
        // Tapping a coin pack only asks for billing and pays nothing, so the balance stays 1.
        string screen = Fresh.Run("tap SelectSceneManager/Btn_Coin", "wait 1", "tap UI Root/StoreMenuView/Menu/CoinList/Coin_0", "wait 1", "screen");
        Assert.Contains("CoinList", screen);
        Assert.Equal(1, Data.Coins);

        // The callback adds 5000 coins. Both the store's label and the select scene's balance
        // label must show the new total of 5001.
        Platform.Instance.OnPurchaseSuccess("coin_199");
        screen = Fresh.Run("tap UI Root/StoreMenuView/Menu/Tab_SuperCoin", "screen");
        Assert.Equal(5001, Data.Coins);
        Assert.Contains("Coins \"[b][i]5001\"", screen);
        Assert.Contains("Label \"[b][i]5001\"", screen);
        Assert.Contains("SuperCoinList", screen);

        screen = Fresh.Run("tap UI Root/StoreMenuView/Menu/Btn_Back", "wait 1", "tap SelectSceneManager/Btn_SuperCoin", "wait 1", "screen");
        Assert.Contains("SuperCoinList", screen);
        // The diamond pack's callback gives 50 diamonds, and the select scene's label follows.
        Platform.Instance.OnPurchaseSuccess("gold_199");
        Assert.Equal(50, Data.SuperCoins);
        Assert.Contains("Label \"[b][i]50\"", Fresh.Run("screen"));
    }

    [Fact]
    public void EscapeFollowsTheScreensOnceTheTutorialIsDone()
    {
        string screen = ToTerrainSelect();
        // Before the first-level tutorial is done, Escape leaves the terrain screen where it is.
        screen = Fresh.Run("key Escape", "wait 2", "screen");
        Assert.Contains("TerrainSelectView", screen);

        // Marks the first-level and trail tutorials as done, and from then on each Escape closes
        // the top screen. The order here is character, level, store, then the unlock hint, and
        // last the terrain screen back to the start scene.
        PlayerPrefs.SetInt("isFirstLevelBeginnerGuidComplete", 1);
        PlayerPrefs.SetInt("isTrailBeginnerGuideComplete", 1);
        Fresh.Run("tap " + Terrain + "Btn_Next", "wait 1", "tap " + Level + "Describe/Btn_Next", "wait 1.5");
        screen = Fresh.Run("key Escape", "wait 1", "screen");
        Assert.Contains("LevelSelectView", screen);
        Assert.DoesNotContain("CharacterSelectView", screen);

        screen = Fresh.Run("key Escape", "wait 1", "tap SelectSceneManager/Btn_Coin", "wait 1", "key Escape", "wait 1", "screen");
        Assert.Contains("TerrainSelectView", screen);
        Assert.DoesNotContain("StoreMenuView", screen);

        screen = Fresh.Run("tap " + Terrain + "Btn_Right", "tap " + Terrain + "Btn_Unlock", "wait 1", "key Escape", "wait 1", "screen");
        Assert.DoesNotContain("HintWindowView", screen);
        screen = Fresh.Run("key Escape", "wait 4", "screen");
        Assert.Contains("scene: StartScene", screen);
    }
}
