/*
 * Drive the game through the Fresh harness, which starts or restarts a scene and runs text
 * commands such as wait, tap, joystick, frames and screen, and check the returned screen text or
 * the game's singletons. StartTests checks the start scene's menu. SaveTests changes and saves the
 * coin count, then restarts and compares a new PlayerData with the old one. ScreenTests reads
 * music, player movement, wingman count and the daily bonus back from the screen dump.
 */
using System.IO;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheProgramStartsToTheMainMenu()
    {
        Fresh.Start();
        // The wait comes before screen so the start scene has time to show its menu before the
        // text is taken.
        string screen = Fresh.Run("wait 6", "screen");

        Assert.Contains("scene: StartScene", screen);
        Assert.Contains("MainMenuView", screen);
        Assert.Contains("Btn_Play", screen);
    }
}

public class SaveTests
{
    [Fact]
    public void FirstRunCreatesTheNewGameSaveAndASecondRunReadsItBack()
    {
        Fresh.ToMainMenu();
        PlayerData first = PlayerData.Instance;
        // A file already in the save folder shows the first run wrote a save before the test's own
        // Save call.
        Assert.True(Directory.GetFiles(Fresh.SaveFolder).Length > 0);
        Assert.Equal(1, first.Coins);
        Assert.Equal(Consts.DefaultOwnedSuits[0], first.usedSuit);
        Assert.Equal(Consts.DefaultOwnedLevels[0], first.usedLevel);
        Assert.True(first.showBeginnerGuide);
        first.Coins = 42;
        first.Save();

        // After the restart, NotSame proves PlayerData was built again, so the 42 must have been
        // read back from the saved data.
        Fresh.Restart();
        Fresh.Run("wait 6");
        PlayerData second = PlayerData.Instance;
        Assert.NotSame(first, second);
        Assert.Equal(42, second.Coins);
        Assert.Equal(first.helmets, second.helmets);
        Assert.Equal(first.suitsDictionary, second.suitsDictionary);
        Assert.Equal(first.levelsDictionary, second.levelsDictionary);
        Assert.Equal(first.levelFirstPlayDictionary, second.levelFirstPlayDictionary);
        Assert.Equal(first.optimize, second.optimize);
    }
}

public class ScreenTests
{
    /// <summary>
    /// Takes the token after the PlayerAgent(Clone) entry up to the next space and parses it with
    /// the invariant culture, so a comma-decimal locale cannot misread it; for example "world:
    /// PlayerAgent(Clone) 3.5 " gives 3.5.
    /// </summary>
    private static float PlayerX(string screen)
    {
        return float.Parse(Regex.Match(screen, @"world: PlayerAgent\(Clone\) (\S+) ").Groups[1].Value, CultureInfo.InvariantCulture);
    }

    [Fact]
    public void ScreenShowsTheSoundAndTheFlyersAndATapReachesTheNthOfSameNamedObjects()
    {
        Fresh.ToMainMenu();
        Assert.Contains("audio: bgm_menu", Fresh.Run("screen"));
        // Settings, a one-second wait, then the music button turn the menu music off, so it is no
        // longer listed.
        string screen = Fresh.Run("tap UI Root/MainMenuView/Btn_Setting", "wait 1", "tap UI Root/OptionMenuView/Panel/Btn_Music", "screen");
        Assert.DoesNotContain("audio: bgm_menu", screen);

        Fresh.Fly("GreenMountain_Level_01", "isFirstLevelBeginnerGuidComplete");
        float start = PlayerX(Fresh.Run("screen"));
        // The player is pushed left for 2 and then right for 4, longer, so it must end right of
        // its starting position.
        float left = PlayerX(Fresh.Run("joystick -1 0", "wait 2", "screen"));
        screen = Fresh.Run("joystick 1 0", "wait 4", "screen");
        Assert.True(left < start && PlayerX(screen) > start);
        Assert.Equal(2, Regex.Matches(screen, @"world: WingmanAI\(Clone\) ").Count);
        Assert.Contains("world: Main Camera ", screen);

        Fresh.Start("TestScene");
        // The first run claims the first item; moving BonusTime back a day makes the restarted
        // scene offer the next day on the second same-named item, reached with #2, which pays 125
        // and sets BonusCount to 1.
        Fresh.Run("frames 1", "tap UI Root/dialogDailyBonus/items/bonusItem(Clone)");
        PlayerPrefs.SetString("BonusTime", (Platform.GetServerTime() - 24 * 3600).ToString());
        Fresh.Restart("TestScene");
        int coins = DoodlePref.Instance.GetUserCoins();
        Fresh.Run("frames 1", "tap UI Root/dialogDailyBonus/items/bonusItem(Clone)#2");
        Assert.Equal(coins + 125, DoodlePref.Instance.GetUserCoins());
        Assert.Equal(1, PlayerPrefs.GetInt("BonusCount", -1));
    }
}
