/*
 * Exercise TestScene: the daily bonus dialog and its once-per-server-day claim, the rate and exit
 * dialogs under Escape, switching windows with GoNextWindow, the test GUI buttons, and the logged
 * day loop of the man and the woman. Each test starts the scene again and checks screen text,
 * logged text, coins from DoodlePref or PlayerPrefs values.
 */
using System;
using Doodle;
using UnityEngine;
using Xunit;

public class TestSceneTests
{
    /// <summary>
    /// With no #n suffix the tap reaches the first of the same-named bonus items.
    /// </summary>
    private const string FirstItem = "tap UI Root/dialogDailyBonus/items/bonusItem(Clone)";

    [Fact]
    public void DailyBonusOpensAfterLoadingClosesAndPaysTodaysCoins()
    {
        Fresh.Start("TestScene");
        int coins = DoodlePref.Instance.GetUserCoins();
        string screen = Fresh.Run("frames 1", "screen");
        Assert.Contains("bonusItem(Clone) [beijing1]", screen);
        Assert.Contains("Label \"DAY  7\"", screen);

        // Closing the dialog without choosing an item pays nothing, so the coin count stays as
        // read before.
        screen = Fresh.Run("tap UI Root/dialogDailyBonus/close", "frames 1", "screen");
        Assert.DoesNotContain("dialogDailyBonus", screen);
        Assert.Equal(coins, DoodlePref.Instance.GetUserCoins());

        // key D opens the dialog again; claiming the first item pays 100, closes it and leaves
        // BonusCount at 0.
        screen = Fresh.Run("key D", FirstItem, "screen");
        Assert.DoesNotContain("dialogDailyBonus", screen);
        Assert.Equal(coins + 100, DoodlePref.Instance.GetUserCoins());
        Assert.Equal(0, PlayerPrefs.GetInt("BonusCount", -1));
    }

    [Fact]
    public void ASecondClaimIsRefusedUntilTheServerDayChanges()
    {
        Fresh.Start("TestScene");
        Fresh.Run("frames 1", FirstItem);
        int coins = DoodlePref.Instance.GetUserCoins();
        // After a claim the first item is shown as beijing2, and tapping it a second time pays
        // nothing.
        string screen = Fresh.Run("key D", "screen");
        Assert.Contains("bonusItem(Clone) [beijing2]", screen);
        Fresh.Run(FirstItem);
        Assert.Equal(coins, DoodlePref.Instance.GetUserCoins());

        // The claim was recorded a day before: the next run offers day 2, not day 1.
        PlayerPrefs.SetString("BonusTime", (Platform.GetServerTime() - 24 * 3600).ToString());
        Fresh.Restart("TestScene");
        // Even after the day moves, the first item still pays nothing, since the next day's reward
        // is on the second item.
        Fresh.Run("frames 1", FirstItem);
        Assert.Equal(coins, DoodlePref.Instance.GetUserCoins());
    }

    [Fact]
    public void RateAndEscapeCloseTheOpenDialogOrAskToExit()
    {
        Fresh.Start("TestScene");
        // key R opens the rate dialog over the bonus dialog; each Escape then closes the open
        // dialog on top, first the bonus, then the rate.
        string screen = Fresh.Run("frames 1", "key R", "screen");
        Assert.Contains("dialogDailyBonus", screen);
        Assert.Contains("Enjoying the game? Rate it!", screen);

        screen = Fresh.Run("key Escape", "screen");
        Assert.DoesNotContain("dialogDailyBonus", screen);
        Assert.Contains("dialogRate", screen);
        screen = Fresh.Run("key Escape", "screen");
        Assert.DoesNotContain("dialogRate", screen);

        // With no dialog left, Escape opens the exit dialog; the second Escape must not add
        // another, so its text appears exactly once.
        screen = Fresh.Run("key Escape", "key Escape", "screen");
        Assert.Single(screen.Split('\n'), l => l.Contains("Exit the game?"));
        screen = Fresh.Run("tap UI Root/dialogExit/no", "screen");
        Assert.DoesNotContain("dialogExit", screen);
        Fresh.Run("key Escape", "tap UI Root/dialogExit/yes");
        Assert.True(PlayerLoop.quitRequested);
    }

    [Fact]
    public void AWindowOpenedWithGoNextWindowHidesTheOtherAndEscapeBringsItBack()
    {
        Fresh.Start("TestScene");
        Fresh.Run("frames 1", "key R");
        DialogDailyBonus bonus = (DialogDailyBonus)UnityEngine.Object.FindObjectOfType(typeof(DialogDailyBonus));
        DialogRate rate = (DialogRate)UnityEngine.Object.FindObjectOfType(typeof(DialogRate));

        // GoNextWindow and HandleKeyUp are called directly rather than through tap or key
        // commands, and one frame after each lets the switch show.
        bonus.GoNextWindow((int)GuiType.DIALOG_RATE);
        string screen = Fresh.Run("frames 1", "screen");
        Assert.Contains("dialogRate", screen);
        Assert.DoesNotContain("dialogDailyBonus", screen);

        rate.HandleKeyUp(KeyCode.Escape);
        screen = Fresh.Run("frames 1", "screen");
        Assert.Contains("dialogDailyBonus", screen);
        Assert.DoesNotContain("dialogRate", screen);
    }

    [Fact]
    public void TestButtonsAndFpsDrawThroughTheGui()
    {
        Fresh.Start("TestScene");
        // Logged returns the text logged while its commands ran; the three-second wait lets the
        // GUI draw before the button is tapped by its label.
        string log = Fresh.Logged("wait 3", "tap Show FeatureView");
        string screen = Fresh.Run("screen");
        Assert.Contains("gui: [Show FeatureView]", screen);
        Assert.Contains("gui: [Hide FulllScreenView]", screen);
        Assert.Contains("gui: FPS:60", screen);
        Assert.Contains("gui: " + Fresh.SaveFolder + "/save.bin", screen);
        Assert.Contains("Feature view shown", log);
    }

    [Fact]
    public void TheManAndTheWomanGoThroughTheirDayInALoop()
    {
        Fresh.Start("TestScene");
        // Thirteen seconds must cover one full cycle of the man's and woman's messages.
        string log = Fresh.Logged("wait 13");
        string[] steps =
        {
            "man----EndWork", "send message to women----GoHome", "women start boilWater",
            "women send message to man------ boilWater over", "man bath", "man----StartSleep", "women start rest",
            "man----EndSleep", "send message to women----GoOut", "women start cook",
            "women send message to man------ cook over", "man eat food", "man----StartWork", "women start rest",
        };
        // Each search starts where the previous step was found, so the steps must appear in this
        // order, and the second "women start rest" is only found after "man----StartWork".
        int at = 0;
        foreach (string step in steps)
        {
            at = log.IndexOf(step, at, StringComparison.Ordinal);
            Assert.True(at >= 0, "missing in order: " + step);
        }
    }
}
