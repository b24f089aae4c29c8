/*
 * Drives a race from its start to each way it can end. Each test begins on a new save through
 * Fresh.Fly, which sets the named PlayerPrefs guide flags to 1, enters the level and waits until
 * the HUD context is on top. The tests then move the player's transform directly, to the level's
 * end point, near the ground or far behind, and advance game time with host commands such as
 * "wait", "frames" and "joystick". Assertions read both the printed screen tree and live objects
 * such as PlayerData, the GameSceneManager and Time.timeScale.
 */
using System;
using System.Reflection;
using QuavaVan;
using UnityEngine;
using Xunit;

public class RaceOutcomeTests
{
    /// <summary>
    /// PlayerPrefs key of the first level's tutorial. Passing it to Fresh.Fly marks that guide as
    /// done; the last test shows what happens on a save without it.
    /// </summary>
    private const string Guide = "isFirstLevelBeginnerGuidComplete";

    [Fact]
    public void ReachingTheEndPaysTheRewardOnceAndOffersTheNextLevel()
    {
        GameSceneManager gsm = Fresh.Fly("GreenMountain_Level_01", Guide);
        int coins = PlayerData.Instance.Coins;
        gsm.player.transform.position = gsm.curLevel.endPoint.position;
        // Five seconds after the player is placed on the end point, the finish sequence has run.
        // The rating prompt shows first because this save does not mark isRatingShow as done,
        // unlike the score-level test.
        string screen = Fresh.Run("wait 5", "screen");

        Assert.Contains("RatingMenuView", screen);
        screen = Fresh.Run("tap UI Root/RatingMenuView/Window/Btn_No", "wait 1", "screen");
        Assert.Contains("Title [YouWin]", screen);
        System.Console.Error.WriteLine("DBG " + screen);
        Assert.Contains("MISSION COMPLETE!", screen);
        Assert.Contains("Star2 [Star_big_color]", screen);
        // Checks what one win saves: the level's entry in levelsDictionary, the star total, a coin
        // gain equal to the manager's rewardCoin, the first-pass super-coin award, and usedLevel
        // already moved on to level 02.
        Assert.Equal(3, PlayerData.Instance.levelsDictionary["GreenMountain_Level_01"]);
        Assert.Equal(2, PlayerData.Instance.starsNumber);
        Assert.Equal(coins + gsm.rewardCoin, PlayerData.Instance.Coins);
        Assert.Equal(gsm.curLevel.firstPassAward, gsm.rewardSuperCoin);
        Assert.Equal("GreenMountain_Level_02", PlayerData.Instance.usedLevel);

        screen = Fresh.Run("wait 2", "tap UI Root/FinishMenuView/Buttons/Btn_Next", "wait 1", "screen");
        Assert.DoesNotContain("FinishMenuView", screen);
        Assert.Equal("GreenMountain_Level_02", gsm.curLevel.levelName);
        // The coins and star total are unchanged after Next loads level 02, so the reward is paid
        // only once.
        Assert.Equal(coins + gsm.rewardCoin, PlayerData.Instance.Coins);
        Assert.Equal(2, PlayerData.Instance.starsNumber);
        // OnCoinChangeEvent is a private field, so reflection reads it. It is null when nothing is
        // subscribed, which is why the empty array stands in for GetInvocationList; no handler may
        // still belong to the closed FinishMenuView.
        Delegate coinHandlers = (Delegate)typeof(PlayerData).GetField("OnCoinChangeEvent", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(PlayerData.Instance);
        Assert.DoesNotContain(coinHandlers?.GetInvocationList() ?? new Delegate[0], d => d.Target is FinishMenuView);
    }

    [Fact]
    public void HittingTheGroundOpensTheFailMenuAndRetryRestarts()
    {
        GameSceneManager gsm = Fresh.Fly("GreenMountain_Level_01", Guide);
        // A point one unit above the ground. After one second the player is dead, but the fail
        // menu has not opened yet.
        gsm.player.transform.position = new Vector3(0, 1, 500);
        string screen = Fresh.Run("wait 1", "screen");
        Assert.True(gsm.player.death);
        Assert.DoesNotContain("FailMenuView", screen);

        // By then the special sale offer has opened over the fail menu, so it has to be closed
        // before the fail menu's buttons can be reached.
        screen = Fresh.Run("wait 2.5", "tap UI Root/SpecialSellView/Gift/Btn_Close", "wait 1", "screen");
        Assert.Contains("You Crashed!", screen);
        Assert.DoesNotContain("SpecialSellView", screen);
        Assert.Contains("Btn_Setting", screen);
        screen = Fresh.Run("tap UI Root/FailMenuView/Window/Btn_Retry", "wait 1", "screen");
        Assert.DoesNotContain("FailMenuView", screen);
        Assert.False(gsm.player.death);
    }

    [Fact]
    public void ScoreLevelCountsRingsAndLowFlightUnlocksTheNextTerrainAndOffersASuitToBuy()
    {
        // isRatingShow is passed as done so that no rating prompt covers the finish. The 5000
        // extra coins pay for the suit bought at the end, and the star total of 11 is set before
        // the finish, after which Volcano is expected to unlock.
        GameSceneManager gsm = Fresh.Fly("SnowMountain_Level_03", Guide, "isRatingShow", "isScoreCollectionBeginnerGuideComplete");
        PlayerData.Instance.Coins += 5000;
        PlayerData.Instance.starsNumber = 11;
        gsm.player.transform.position = new Vector3(0, 562.5f, 150);
        // The test expects this position to lie on a ring: three frames later the total score
        // reads 100.
        Assert.Contains("TotalScore \"[00fffa][i][b]100\"", Fresh.Run("frames 3", "screen"));
        gsm.player.transform.position = new Vector3(0, 60, 600);
        // Eighty frames at height 60 count as low flight, and the low-flight score counter appears
        // on screen.
        Assert.Contains("GFScoreCounter", Fresh.Run("frames 80", "screen"));

        gsm.player.transform.position = gsm.curLevel.endPoint.position;
        string screen = Fresh.Run("wait 5", "screen");
        Assert.True(gsm.player.score > 200);
        Assert.Contains("Time \"[b][i]Score\"", screen);
        Assert.True(PlayerData.Instance.terrainsDictionary.ContainsKey("Volcano"));
        Assert.Equal("Volcano_Level_01", gsm.nextLevelName);
        Assert.Contains("You can buy this new wingsuit!!", screen);
        Assert.True(gsm.storeCharacter.activeInHierarchy);

        // Yes on the store hint loads the select scene, which takes about six seconds, and the
        // sale offer that opens there is closed. The character screen then shows the newly
        // unlocked terrain.
        Fresh.Run("tap UI Root/StoreHintWindowView/Window/Btn_Yes", "wait 6", "tap UI Root/SpecialSellView/Gift/Btn_Close", "wait 1");
        Assert.Equal("Volcano", PlayerData.Instance.usedTerrain);
        int coins = PlayerData.Instance.Coins;
        Fresh.Run("tap UI Root/CharacterSelectView/Panel/Suit/Btn_Right", "wait 1", "tap UI Root/CharacterSelectView/Panel/Suit/Btn_Coin", "wait 1");
        Assert.True(PlayerData.Instance.suitsDictionary.ContainsKey("Suit_01_02"));
        // One tap to the right reaches Suit_01_02, and buying it with coins costs 3000.
        Assert.Equal(coins - 3000, PlayerData.Instance.Coins);
    }

    [Fact]
    public void EliminationRemovesTheLastRacerEveryPeriodAndTheHudNamesIt()
    {
        GameSceneManager gsm = Fresh.Fly("Volcano_Level_02", Guide);
        // The elimination guide is not marked as done, so it shows and time stands still until the
        // Mask is tapped.
        Assert.Contains("type_eliminate", Fresh.Run("screen"));
        Assert.Equal(0f, Time.timeScale);

        Fresh.Run("wait 1.5", "tap UI Root/GameHUDView/Mask", "joystick 0 -1", "wait 3", "joystick 0 -0.2", "wait 4.5");
        // rankList is read just before the elimination. Index 3 is last of the four racers and
        // index 2 is last of the three left, which is why the indexes step down one period apart.
        string last = gsm.rankList[3].characterName;
        string screen = Fresh.Run("wait 1", "screen");
        Assert.Contains(last + " has been eliminated!", screen);
        Assert.Equal(3, gsm.remainCharacterCount);
        Fresh.Run("wait 7.5");
        last = gsm.rankList[2].characterName;
        Assert.Contains(last + " has been eliminated!", Fresh.Run("wait 1", "screen"));

        gsm.player.transform.position = gsm.curLevel.endPoint.position;
        screen = Fresh.Run("wait 6", "screen");
        Assert.Contains("Icon_knockout", screen);
        Assert.Contains("MISSION COMPLETE!", screen);
        Assert.Contains("Eliminated", screen);
    }

    [Fact]
    public void StrongerWingmenPassAPlayerWhoOnlyDives()
    {
        Fresh.Fly("SnowMountain_Level_02", Guide);
        // Diving alone lets the wingmen pass, so the rank label must read 2/3 or 3/3.
        Assert.Matches("Value \"\\[00fffa\\]\\[i\\]\\[b\\][23]/3\"", Fresh.Run("joystick 0 -0.5", "wait 4", "screen"));
    }

    [Fact]
    public void APlayerInLastPlaceIsOutWithTheLosingResult()
    {
        GameSceneManager gsm = Fresh.Fly("Volcano_Level_02", Guide, "isEliminateBeginnerGuideComplete");
        // Far behind the start, so the player stays last and is knocked out when the period ends.
        // The level's entry stays 0 and Btn_Mission leads to the level select.
        gsm.player.transform.position = new Vector3(0, 600, -2000);
        string screen = Fresh.Run("wait 12", "screen");

        Assert.True(gsm.player.finished);
        Assert.Equal(3, gsm.remainCharacterCount);
        Assert.Contains("MISSION FAILED!", screen);
        Assert.Equal(0, PlayerData.Instance.levelsDictionary["Volcano_Level_02"]);

        screen = Fresh.Run("tap UI Root/SpecialSellView/Gift/Btn_Close", "wait 1", "tap UI Root/FinishMenuView/Buttons/Btn_Mission", "wait 6", "screen");
        Assert.Equal("SelectScene", Application.loadedLevelName);
        Assert.Contains("LevelSelectView", screen);
    }

    [Fact]
    public void TimeRunsOutAndFinishesTheRaceWithoutTheFinishStar()
    {
        GameSceneManager gsm = Fresh.Fly("GreenMountain_Level_03", Guide, "isLimitedTimeBeginnerGuideComplete");
        Assert.Contains("00:40", Fresh.Run("screen"));
        // Far from the end point, so the 40-second limit runs out before the player arrives. After
        // 45 seconds the race is finished but ReachDestination is false.
        gsm.player.transform.position = new Vector3(1500, 600, 0);
        string screen = Fresh.Run("wait 20", "screen");
        Assert.Contains("00:20", screen);

        screen = Fresh.Run("wait 25", "screen");
        Assert.True(gsm.player.finished);
        Assert.False(gsm.player.ReachDestination);
        Assert.Contains("MISSION FAILED!", screen);
        Assert.Equal(0, PlayerData.Instance.levelsDictionary["GreenMountain_Level_03"]);

        Fresh.Run("tap UI Root/SpecialSellView/Gift/Btn_Close", "wait 1", "tap UI Root/FinishMenuView/Buttons/Btn_MainMenu", "wait 6");
        Assert.Equal("StartScene", Application.loadedLevelName);
    }

    [Fact]
    public void PauseStopsTimeAndResumeSettingsAndMainMenuWork()
    {
        GameSceneManager gsm = Fresh.Fly("GreenMountain_Level_01", Guide);
        string screen = Fresh.Run("tap UI Root/GameHUDView/Window/Btn_Pause", "wait 1", "screen");
        Assert.Contains("PAUSED", screen);
        Assert.Equal(0f, Time.timeScale);
        // The timer is read while paused. Opening the options and closing them with Escape must
        // leave it unchanged, and it may only advance after Resume.
        float timer = gsm.player.Timer;

        screen = Fresh.Run("tap UI Root/PauseMenuView/Window/Btn_Setting", "wait 1", "screen");
        Assert.Contains("OPTIONS", screen);
        screen = Fresh.Run("key Escape", "wait 1", "screen");
        Assert.DoesNotContain("OPTIONS", screen);
        Assert.Equal(timer, gsm.player.Timer);

        Fresh.Run("tap UI Root/PauseMenuView/Window/Btn_Resume", "wait 1");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(gsm.player.Timer > timer);

        Assert.Contains("PAUSED", Fresh.Run("key Escape", "wait 1", "screen"));
        // Leaving through the main menu while paused must set timeScale back to 1.
        Fresh.Run("tap UI Root/PauseMenuView/Window/Btn_MainMenu", "wait 6");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("StartScene", Application.loadedLevelName);
    }

    [Fact]
    public void FirstRunGuidesFreezeTimeUntilTheJoystickAndATouch()
    {
        // No guide flags are passed, so each first-run guide freezes time. Moving the joystick
        // resumes time, the accelerate guide freezes it again, and a tap on the Mask lets play go
        // on.
        GameSceneManager gsm = Fresh.Fly("GreenMountain_Level_01");
        string screen = Fresh.Run("screen");
        Assert.Contains("Drag the joystick", screen);
        Assert.Equal(0f, Time.timeScale);

        Fresh.Run("wait 1.5", "joystick 0 -0.5");
        Assert.Equal(1f, Time.timeScale);
        screen = Fresh.Run("joystick release", "wait 3.5", "screen");
        Assert.Contains("type_accelerate", screen);
        Assert.Equal(0f, Time.timeScale);

        screen = Fresh.Run("wait 1.5", "tap UI Root/GameHUDView/Mask", "wait 2.5", "screen");
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("Fly along the cue line.", screen);
    }
}
