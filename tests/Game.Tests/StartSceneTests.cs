/*
 * Covers the start scene's main menu and the screens it opens: options, credits, achievements,
 * daily bonus, special sale, store and the exit prompt, along with the menu music. Tests tap
 * paths, press keys and read the printed screen; where an effect shows only in the game's console
 * output, such as a billing request, the more-games link or the notification alarm on quitting,
 * Fresh.Logged captures it. Fresh.Restart keeps the save folder, so a second run checks what the
 * game saved. PastTutorial builds on it to open the main menu on a save where the first-level
 * tutorial is complete.
 */
using System.Linq;
using System.Text.RegularExpressions;
using QuavaVan;
using UnityEngine;
using Xunit;

public class StartSceneTests
{
    /// <summary>
    /// Each prefix already includes the tap command, so a step is written as prefix plus button
    /// name.
    /// </summary>
    private const string Menu = "tap UI Root/MainMenuView/";
    private const string Options = "tap UI Root/OptionMenuView/Panel/";
    private const string Bonus = "tap UI Root/DailyBonusView/Window/";
    private const string Store = "tap UI Root/StoreMenuView/Menu/";
    private const string Sale = "tap UI Root/SpecialSellView/Gift/";

    /// <summary>
    /// Looked up on every read because each Fresh start or restart replaces the PlayerData
    /// singleton.
    /// </summary>
    private static PlayerData Data
    {
        get { return MSingleton<PlayerData>.Instance; }
    }

    /// <summary>A second run after the first level's tutorial, with the flag the game saves when it ends.</summary>
    private static void PastTutorial()
    {
        Fresh.ToMainMenu();
        PlayerPrefs.SetInt("isFirstLevelBeginnerGuidComplete", 1);
        // The flag is set on the first run and then the game restarts on the same save folder. The
        // main menu built after the six-second wait is therefore a menu past the tutorial, and it
        // opens with the daily bonus showing.
        Fresh.Restart();
        Fresh.Run("wait 6");
    }

    private static bool Checked(string screen, string button)
    {
        // A toggle counts as checked when its line in the printed tree is followed by an indented
        // child line "check [check]". \w+ matches whatever sprite name the button itself prints.
        return Regex.IsMatch(screen, button + @" \[\w+\]\n +check \[check\]");
    }

    private static AudioSource Source(string clip)
    {
        // Searches inactive children as well and matches on the clip's name. It returns null when
        // no source holds that clip, which the options test allows for after a restart with the
        // music off.
        return AudioManager.Instance.GetComponentsInChildren<AudioSource>(true).FirstOrDefault(s => s.clip != null && s.clip.name == clip);
    }

    [Fact]
    public void MainMenuShowsTheTutorialTipsAndSaleAndOpensEachScreen()
    {
        Fresh.ToMainMenu();
        string screen = Fresh.Run("screen");
        MainMenuView menu = GameObject.Find("UI Root/MainMenuView").GetComponent<MainMenuView>();
        Assert.Contains("Mask [mask_black]", screen);
        Assert.Contains("\"[b]Tap PLAY to fly\"", screen);
        // On the first run, the black mask lies above the menu, with the play button drawn over
        // the mask and the tutorial hand over the play button.
        Assert.True(menu.btn_Play.depth > menu.fullScreenMask.depth && menu.beginner_Hand.depth > menu.btn_Play.depth);
        // The sale countdown is printed as hours, minutes and seconds and must start at 47 hours.
        Assert.Matches(@"Time ""\[b\]47:\d+:\d+""", screen);
        Assert.DoesNotContain("Tip", screen);

        // Each row gives the menu button, the screen it opens, and the close button's path under
        // UI Root.
        foreach (string[] open in new[]
        {
            new[] { "Btn_Setting", "OptionMenuView", "OptionMenuView/Panel/Btn_Back" },
            new[] { "Btn_Achievement", "AchievementView", "AchievementView/TopPanel/Btn_Back" },
            new[] { "Btn_DailyBonus", "DailyBonusView", "DailyBonusView/Window/Btn_Close" },
            new[] { "Btn_SpecialSell", "SpecialSellView", "SpecialSellView/Gift/Btn_Close" },
        })
        {
            Assert.Contains(open[1], Fresh.Run(Menu + open[0], "wait 1", "screen"));
            Assert.DoesNotContain(open[1], Fresh.Run("tap UI Root/" + open[2], "wait 1", "screen"));
        }
        Assert.Contains("Btn_MoreGame [btn_moregame]\n      Tip", Fresh.Run("screen"));
        Assert.Contains("Opens more games", Fresh.Logged(Menu + "Btn_MoreGame"));
        // Losing and regaining focus clears the more-games tip that appeared after the first
        // visit.
        Assert.DoesNotContain("Btn_MoreGame [btn_moregame]\n      Tip", Fresh.Run("focus false", "focus true", "screen"));

        // Play does not switch scenes at once. At half a second the start scene has no GUI, at 0.9
        // seconds the loading scene is on, and five seconds later the select scene opens on the
        // terrain screen.
        screen = Fresh.Run(Menu + "Btn_Play", "wait 0.5", "screen");
        Assert.Contains("scene: StartScene", screen);
        Assert.Contains("gui: <>", screen);
        Assert.Contains("scene: LoadingScene", Fresh.Run("wait 0.4", "screen"));
        Assert.Contains("scene: SelectScene", Fresh.Run("wait 5", "screen"));
        Assert.Equal(SelectSceneStartView.Terrain, MSingleton<PlayerSelectedInfo>.Instance.selectSceneStartView);

        // After the tutorial: no mask, and the tips for the daily bonus and more games.
        PastTutorial();
        screen = Fresh.Run(Bonus + "Btn_Close", "wait 1", "screen");
        Assert.DoesNotContain("Mask", screen);
        Assert.Contains("Btn_DailyBonus [btn_dailybonus]\n      Tip [tip_new]", screen);
        Assert.Contains("Btn_MoreGame [btn_moregame]\n      Tip [tip_new]", screen);
        // The store button goes to the select scene too, but it opens on the suit screen.
        Assert.Contains("scene: SelectScene", Fresh.Run(Menu + "Btn_Store", "wait 6", "screen"));
        Assert.Equal(SelectSceneStartView.Suit, MSingleton<PlayerSelectedInfo>.Instance.selectSceneStartView);
    }

    [Fact]
    public void OptionsToggleSaveAndShowEachSettingAndOpenTheCredits()
    {
        Fresh.ToMainMenu();
        string screen = Fresh.Run(Menu + "Btn_Setting", "wait 1", "screen");
        // Defaults on a new save: music, sound and notifications are on, while the joystick and
        // reversed vertical axis are off.
        Assert.True(Checked(screen, "Btn_Music") && Checked(screen, "Btn_Sound") && Checked(screen, "Btn_Notify"));
        Assert.False(Checked(screen, "Btn_Joystick") || Checked(screen, "Btn_ReverseY"));
        Assert.True(Source("bgm_menu").isPlaying);

        screen = Fresh.Run(Options + "Btn_Music", Options + "Btn_Sound", Options + "Btn_Notify", Options + "Btn_Joystick",
            Options + "Btn_ReverseY", "wait 1", "screen");
        Assert.False(Checked(screen, "Btn_Music") || Checked(screen, "Btn_Sound") || Checked(screen, "Btn_Notify"));
        Assert.True(Checked(screen, "Btn_Joystick") && Checked(screen, "Btn_ReverseY"));
        Assert.False(Source("bgm_menu").isPlaying);

        // After a restart, PlayerData holds all five toggled values. The menu music source may not
        // exist at all, so the check allows null.
        Fresh.Restart();
        screen = Fresh.Run("wait 6", Menu + "Btn_Setting", "wait 1", "screen");
        Assert.False(Data.isMusicON || Data.isSoundON || Data.isNotificationON || Data.isJoystickMove);
        Assert.True(Data.isVerticalAxisReverse);
        Assert.True(Checked(screen, "Btn_Joystick") && !Checked(screen, "Btn_Music"));
        Assert.False(Source("bgm_menu") != null && Source("bgm_menu").isPlaying);

        // Turning music back on starts the menu music again right away.
        Fresh.Run(Options + "Btn_Music", Options + "Btn_Sound");
        Assert.True(Source("bgm_menu").isPlaying);
        Assert.True(Data.isSoundON);

        Assert.Contains("CREDITS", Fresh.Run(Options + "Btn_Credits", "wait 1", "screen"));
        screen = Fresh.Run("tap UI Root/CreditsMenuView/Window/Btn_Close", "wait 1", "screen");
        Assert.DoesNotContain("CREDITS", screen);
        Assert.Contains("OPTIONS", screen);
        Assert.DoesNotContain("OPTIONS", Fresh.Run(Options + "Btn_Back", "wait 1", "screen"));
    }

    [Fact]
    public void EscapeAtTheMainMenuAsksToExitAndYesQuits()
    {
        Fresh.ToMainMenu();
        Assert.Contains("\"[b][i]Exit the game?\"", Fresh.Run("key Escape", "wait 1", "screen"));
        Assert.DoesNotContain("Exit the game?", Fresh.Run("tap UI Root/ExitMenuView/Window/Btn_No", "wait 1", "screen"));
        // More games from the exit prompt only logs its link, and the game keeps running.
        Assert.Contains("Opens more games", Fresh.Logged("key Escape", "wait 1", "tap UI Root/ExitMenuView/Window/Btn_MoreGame"));
        Assert.False(PlayerLoop.quitRequested);

        // Yes sets the notification alarm, asks the loop to quit and saves isFirstOpen as 1.
        Assert.Contains("Notification alarm set", Fresh.Logged("tap UI Root/ExitMenuView/Window/Btn_Yes"));
        Assert.True(PlayerLoop.quitRequested);
        Assert.Equal(1, PlayerPrefs.GetInt("isFirstOpen", 0));
    }

    [Fact]
    public void AchievementsShowProgressPayAReachedTierOnceAndOpenTheStore()
    {
        Fresh.ToMainMenu();
        // Claiming day 1 of the bonus pays 1000 coins, 1 to 1001, which completes an achievement
        // tier whose tip shows on the menu.
        string screen = Fresh.Run(Menu + "Btn_DailyBonus", "wait 1", Bonus + "1", "wait 1", Bonus + "Btn_Close", "wait 1", "screen");
        Assert.Equal(1001, Data.Coins);
        Assert.Contains("Btn_Achievement [btn_achievement]\n      Tip [tip_new]", screen);

        screen = Fresh.Run(Menu + "Btn_Achievement", "wait 1", "screen");
        Assert.Equal(9, Regex.Matches(screen, "Btn_Reward ").Count);
        Assert.Contains("Name \"[b]Wingsuit Collectors\"", screen);
        Assert.Contains("Progress \"[b]1000/1000\"", screen);
        Assert.Contains("Star1 [Star_small_color]", screen);

        string grid = "tap UI Root/AchievementView/ScrollView/Grid/";
        // Three taps are made, but coins rise by 200 only once, so a reached tier pays a single
        // time. The progress label then counts the new balance of 1201.
        screen = Fresh.Run(grid + "8/Btn_Reward", grid + "8/Btn_Reward", grid + "0/Btn_Reward", "wait 1", "screen");
        Assert.Equal(1201, Data.Coins);
        Assert.Equal(1, Data.achievementsDictionary["Gold Tycoon"]);
        Assert.Contains("Progress \"[b]1201/10000\"", screen);
        Assert.DoesNotContain("Btn_Achievement [btn_achievement]\n      Tip", Fresh.Run("tap UI Root/AchievementView/TopPanel/Btn_Back", "wait 1", "screen"));

        screen = Fresh.Run(Menu + "Btn_Achievement", "wait 1", "tap UI Root/AchievementView/TopPanel/Btn_SuperCoin", "wait 1", "screen");
        // Btn_SuperCoin opens the store on its diamond tab. Buying from the coin tab only logs a
        // billing request, and coins stay 1201.
        Assert.Contains("[store_diamond_0]", screen);
        Assert.DoesNotContain("[store_coin_0]", screen);
        screen = Fresh.Logged(Store + "Tab_Coin", Store + "CoinList/Coin_0", "wait 1", "screen");
        Assert.Contains("Billing: purchase requested for coin_199 (never paid)", screen);
        Assert.DoesNotContain("[store_diamond_0]", screen);
        Assert.Equal(1201, Data.Coins);

        screen = Fresh.Run(Store + "Btn_Back", "wait 1", "tap UI Root/AchievementView/TopPanel/Btn_Coin", "wait 1", "screen");
        Assert.Contains("[store_coin_0]", screen);
        Assert.DoesNotContain("[store_diamond_0]", screen);

        // A second tap while the screen slides in enters it again over its own items.
        screen = Fresh.Logged(Store + "Btn_Back", "wait 1", "tap UI Root/AchievementView/TopPanel/Btn_Back", "wait 1", Menu + "Btn_Achievement", Menu + "Btn_Achievement", "wait 1", "screen");
        Assert.DoesNotContain("Exception", screen);
        Assert.Equal(9, Regex.Matches(screen, "Btn_Reward ").Count);
    }

    [Fact]
    public void DailyBonusPaysTodayOncePerServerDay()
    {
        PastTutorial();
        string screen = Fresh.Run("screen");
        Assert.Contains("1 [7days_frame2]", screen);
        // Only today's day can be claimed; the others answer with their collider off. A claimed
        // day is turned off in the same way, so a second tap pays nothing.
        Assert.Contains("collider off", Fresh.Run(Bonus + "3"));
        Fresh.Run(Bonus + "1");
        Assert.Equal(1001, Data.Coins);
        Assert.Contains("collider off", Fresh.Run(Bonus + "1"));

        screen = Fresh.Run("wait 1", Bonus + "Btn_Close", "wait 1", "screen");
        Assert.DoesNotContain("DailyBonusView", screen);
        Assert.DoesNotContain("Btn_DailyBonus [btn_dailybonus]\n      Tip", screen);
        screen = Fresh.Run(Menu + "Btn_DailyBonus", "wait 1", "screen");
        // Reopened after the claim, day 1 shows the claimed frame and no day is highlighted.
        Assert.Contains("1 [7days_frame1]", screen);
        Assert.DoesNotContain("7days_frame2", screen);
        Assert.Contains("collider off", Fresh.Run(Bonus + "2"));

        // The next server day offers day 2: a helmet. Each claim is kept over a restart.
        PlayerPrefs.SetString("BonusTime", (Platform.GetServerTime() - 24 * 3600).ToString());
        Fresh.Restart();
        Assert.Contains("2 [7days_frame2]", Fresh.Run("wait 6", "screen"));
        Assert.Equal(1001, Data.Coins);
        Fresh.Run(Bonus + "2");
        // Day 2 pays the helmet at index 1 of the helmet database, not coins. BonusCount becomes
        // 1, and the helmet is still owned after another restart.
        string helmet = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.helmetDatabase[1].helmetName;
        Assert.Contains(helmet, Data.helmets);
        Assert.Equal(1, PlayerPrefs.GetInt("BonusCount", -1));
        Fresh.Restart();
        Fresh.Run("wait 6");
        Assert.Contains(helmet, Data.helmets);
    }

    [Fact]
    public void NotificationsTurnedOffSkipTheAlarmOnQuittingUntilTurnedOnAgain()
    {
        // Tapping notify once on a new save turns notifications off, and tapping it again on the
        // third run turns them back on.
        string[] notify = { Menu + "Btn_Setting", "wait 1", Options + "Btn_Notify", Options + "Btn_Back", "wait 1" };
        string[] quit = { "key Escape", "wait 1", "tap UI Root/ExitMenuView/Window/Btn_Yes" };
        Fresh.ToMainMenu();
        Fresh.Run(notify);
        Assert.Contains("Notification alarm skipped: notifications off", Fresh.Logged(quit));

        Fresh.Restart();
        Fresh.Run("wait 6");
        // The off setting survives a restart, so the second quit skips the alarm as well.
        Assert.Contains("Notification alarm skipped: notifications off", Fresh.Logged(quit));

        Fresh.Restart();
        Fresh.Run("wait 6");
        Fresh.Run(notify);
        Assert.Contains("Notification alarm set", Fresh.Logged(quit));
    }

    [Fact]
    public void SpecialSellBillsNeverPaysAndAPurchaseCallbackGrantsThePackWithThanks()
    {
        Fresh.ToMainMenu();
        string screen = Fresh.Run(Menu + "Btn_SpecialSell", "wait 1", "screen");
        Assert.Contains("\"[b][i]Now Just $ 4.99\"", screen);
        Assert.Equal("Gifts/Giftpack1", GameObject.Find("UI Root/SpecialSellView/Gift").GetComponent<UITexture>().mainTexture.name);
        // Buy only logs a billing request, so neither coins nor the first-sale flag change until
        // the purchase callback arrives.
        Assert.Contains("purchase requested for gift_01 (never paid)", Fresh.Logged(Sale + "Btn_Buy", "wait 1"));
        Assert.Equal(1, Data.Coins);
        Assert.False(Data.purchaseFistSell);

        Platform.Instance.OnPurchaseSuccess("gift_01");
        screen = Fresh.Run("wait 1", "screen");
        Assert.Contains("Thanks!", screen);
        Assert.Contains("Next exclusive offer", screen);
        Assert.Contains("Now Just $ 19.99", screen);
        Assert.True(Data.purchaseFistSell);
        // The first pack adds 30000 coins and 300 diamonds and equips the suit at index 2. The
        // sale then moves on to the next offer at 19.99.
        Assert.Equal(30001, Data.Coins);
        Assert.Equal(300, Data.SuperCoins);
        Assert.Equal(MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.suitDatabase[2].suitName, Data.usedSuit);

        Assert.DoesNotContain("Thanks!", Fresh.Run("key Escape", "wait 1", "screen"));
        Platform.Instance.OnPurchaseSuccess("gift_02");
        screen = Fresh.Run("wait 1", "screen");
        // The second pack thanks the player, closes the sale screen and removes the sale button
        // from the menu.
        Assert.Contains("Enjoy the game.", screen);
        Assert.DoesNotContain("SpecialSellView", screen);
        screen = Fresh.Run("tap UI Root/HintWindowView/Window/Btn_No", "wait 1", "screen");
        Assert.DoesNotContain("HintWindowView", screen);
        Assert.DoesNotContain("Btn_SpecialSell", screen);
        Assert.True(Data.purchaseSecondSell);
    }

    [Fact]
    public void EscapeClosesTheTopScreen()
    {
        Fresh.ToMainMenu();
        // Each row gives the step that opens a screen and the screen's name. The exit prompt is
        // opened by Escape itself, so Escape must close it as well.
        foreach (string[] open in new[]
        {
            new[] { Menu + "Btn_Setting", "OptionMenuView" },
            new[] { Menu + "Btn_Achievement", "AchievementView" },
            new[] { Menu + "Btn_DailyBonus", "DailyBonusView" },
            new[] { Menu + "Btn_SpecialSell", "SpecialSellView" },
            new[] { "key Escape", "ExitMenuView" },
        })
        {
            Assert.Contains(open[1], Fresh.Run(open[0], "wait 1", "screen"));
            Assert.DoesNotContain(open[1], Fresh.Run("key Escape", "wait 1", "screen"));
        }

        // With credits over the options, Escape closes only the credits.
        string screen = Fresh.Run(Menu + "Btn_Setting", "wait 1", Options + "Btn_Credits", "wait 1", "key Escape", "wait 1", "screen");
        Assert.DoesNotContain("CreditsMenuView", screen);
        Assert.Contains("OptionMenuView", screen);
        Fresh.Run("key Escape", "wait 1");

        screen = Fresh.Run(Menu + "Btn_Achievement", "wait 1", "tap UI Root/AchievementView/TopPanel/Btn_Coin", "wait 1", "key Escape", "wait 1", "screen");
        Assert.DoesNotContain("StoreMenuView", screen);
        Assert.Contains("AchievementView", screen);
        // The achievement screen closes without opening the exit prompt, leaving the main menu
        // context on top.
        Assert.DoesNotContain("ExitMenuView", Fresh.Run("key Escape", "wait 1", "screen"));
        Assert.IsType<MainMenuContext>(MSingleton<ContextManager>.Instance.PeekOrNull());
    }

    [Fact]
    public void MenuMusicPlaysInTheMenusPausesWhileLoadingAndClicksUseAOneShotSource()
    {
        Fresh.ToMainMenu();
        AudioSource music = Source("bgm_menu");
        Assert.True(music.isPlaying);

        Fresh.Run(Menu + "Btn_Play", "wait 0.9");
        Assert.Equal("LoadingScene", Application.loadedLevelName);
        // By 0.9 seconds into loading the menu music has paused, while the button click plays on
        // its own source.
        Assert.False(music.isPlaying);
        Assert.True(Source("sfx_btn_click").isPlaying);

        Fresh.Run("wait 5");
        Assert.Equal("SelectScene", Application.loadedLevelName);
        // The select scene finds the same AudioSource, and its music plays again.
        Assert.Same(music, Source("bgm_menu"));
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void ReenteredOptionsToggleOncePerTap()
    {
        Fresh.ToMainMenu();
        // The reverse toggle starts off. After the options screen is closed and reopened, one tap
        // must turn it on; true shows it flipped once and not twice.
        Fresh.Run(Menu + "Btn_Setting", "wait 1", Options + "Btn_Back", "wait 1", Menu + "Btn_Setting", "wait 1", Options + "Btn_ReverseY");
        Assert.True(Data.isVerticalAxisReverse);
    }

    [Fact]
    public void StorePacksPayOnlyWhileTheStoreIsOpen()
    {
        Fresh.ToMainMenu();
        Fresh.Run(Menu + "Btn_Achievement", "wait 1", "tap UI Root/AchievementView/TopPanel/Btn_SuperCoin", "wait 1");
        // With the store open, the diamond pack's callback pays 50 diamonds.
        Platform.Instance.OnPurchaseSuccess("gold_199");
        Assert.Equal(50, Data.SuperCoins);

        Fresh.Run(Store + "Btn_Back", "wait 1", "tap UI Root/AchievementView/TopPanel/Btn_Back", "wait 1", Menu + "Btn_SpecialSell", "wait 1");
        // The same callback with only the sale screen open pays nothing and does not count as the
        // first sale.
        Platform.Instance.OnPurchaseSuccess("gold_199");
        Assert.Equal(50, Data.SuperCoins);
        Assert.False(Data.purchaseFistSell);
    }
}
