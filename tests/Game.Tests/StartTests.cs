using System.IO;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheProgramStartsToTheMainMenu()
    {
        Fresh.Start();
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
        Assert.True(Directory.GetFiles(Fresh.SaveFolder).Length > 0);
        Assert.Equal(1, first.Coins);
        Assert.Equal(Consts.DefaultOwnedSuits[0], first.usedSuit);
        Assert.Equal(Consts.DefaultOwnedLevels[0], first.usedLevel);
        Assert.True(first.showBeginnerGuide);

        Fresh.Restart();
        Fresh.Run("wait 6");
        PlayerData second = PlayerData.Instance;
        Assert.NotSame(first, second);
        Assert.Equal(first.Coins, second.Coins);
        Assert.Equal(first.helmets, second.helmets);
        Assert.Equal(first.suitsDictionary, second.suitsDictionary);
        Assert.Equal(first.levelsDictionary, second.levelsDictionary);
        Assert.Equal(first.levelFirstPlayDictionary, second.levelFirstPlayDictionary);
        Assert.Equal(first.optimize, second.optimize);
    }
}
