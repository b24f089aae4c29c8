/*
 * Drives whole flights of the game: each test starts from a fresh main menu or a ready flight
 * through the Fresh helpers, feeds timed commands such as wait, joystick, tilt and tap to
 * Fresh.Run, and checks the scene objects, the player and wingman state, and the text a "screen"
 * command returns. The GameSceneManager returned on entering a level is the handle to the level
 * data, the player and the wingmen. Tests that change PlayerData fields do so after
 * Fresh.ToMainMenu and before Fresh.Enter, so the values are in place when the level is entered.
 */
using QuavaVan;
using UnityEngine;
using Xunit;

public class FlightTests
{
    /// <summary>
    /// Passed to Fresh.Fly as they stand. The tilt test passes only the first name to Fresh.Enter.
    /// </summary>
    private static readonly string[] GuidesDone =
    {
        "isFirstLevelBeginnerGuidComplete", "isEliminateBeginnerGuideComplete", "isScoreCollectionBeginnerGuideComplete", "isLimitedTimeBeginnerGuideComplete"
    };

    [Fact]
    public void TheLevelIsLaidOutAndThePlayerBuiltWithTheEquippedSuit()
    {
        Fresh.ToMainMenu();
        // The suit is owned, equipped and saved before entering, so the helmet found under the
        // head bone later comes from it.
        PlayerData.Instance.suitsDictionary["Suit_02_01"] = 0;
        PlayerData.Instance.usedSuit = "Suit_02_01";
        PlayerData.Instance.Save();
        GameSceneManager gsm = Fresh.Enter("GreenMountain_Level_01");
        Level level = gsm.curLevel;

        Assert.Equal("Game_GreenMountain", Application.loadedLevelName);
        Assert.Equal("GreenMountain_Level_01", level.levelName);
        Transform rings = GameObject.Find("AccelerateRingHolder").transform;
        // Four rings, each placed at the matching spawn point of the level data; index 1 is
        // checked as a sample.
        Assert.Equal(4, rings.childCount);
        Assert.Equal(level.accelerateRingSpawnPoints[1].position, rings.GetChild(1).position);
        Assert.Equal(new[] { "Bruno", "Carla" }, gsm.wingmanAIs.ConvertAll(w => w.characterName).ToArray());
        // Three matches the player plus the two wingmen named above.
        Assert.Equal(3, gsm.remainCharacterCount);
        Assert.NotNull(GameObject.Find("LevelRoute(Clone)"));
        GameObject end = GameObject.Find("End(Clone)");
        Assert.Equal(level.endPoint.position, end.transform.position);
        Assert.Equal(new Vector3(200, 200, 40), end.GetComponent<BoxCollider>().size);
        Assert.Equal(level.checkPoints.Count, gsm.checkpointsArray.Length);
        Assert.Equal(level.checkPoints[3].position, gsm.checkpointsArray[3].position);

        Assert.Equal("Leo", gsm.player.characterName);
        Transform model = gsm.player.transform.GetChild(0);
        Assert.Equal("Helmet(Clone)", model.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 Head/HelmetHolder").GetChild(0).name);
        Assert.Equal("HandTrail(Clone)", gsm.playerLeftFootTrail.name);
        Assert.False(gsm.playerLeftFootTrail.activeInHierarchy);
        Assert.True(GameObject.Find("GameSceneManager/LevelEnv/Train").activeInHierarchy);
        // Entering the level once counts as its first play, so the counter reads 1.
        Assert.Equal(1, PlayerData.Instance.levelFirstPlayDictionary["GreenMountain_Level_01"]);
    }

    [Fact]
    public void TheCountdownFliesInJumpsAndHandsOverToTheHud()
    {
        Fresh.ToMainMenu();
        GameSceneManager gsm = Fresh.Enter("GreenMountain_Level_01");
        // The first screen is read at once, while the countdown context is on top and the GUI is
        // still empty.
        string screen = Fresh.Run("screen");

        Assert.IsType<CountDownContext>(MSingleton<ContextManager>.Instance.PeekOrNull());
        Assert.Contains("gui: <>", screen);
        Assert.NotNull(GameObject.Find("Helicopter(Clone)"));
        Assert.True(gsm.openingPlayer.activeInHierarchy);
        // Saved so that after the countdown the camera can be shown to have moved.
        Vector3 camera = Camera.main.transform.position;

        screen = Fresh.Run("wait 9", "screen");
        Assert.NotEqual(camera, Camera.main.transform.position);
        Assert.IsType<GameHUDContext>(MSingleton<ContextManager>.Instance.PeekOrNull());
        // Relies on a destroyed object converting to false, so the opening player must be gone
        // once the HUD takes over.
        Assert.False(gsm.openingPlayer);
        Assert.True(gsm.player.transform.GetChild(0).GetComponent<RoleAnim_GameController>().Is_FlyingSM_Active());
        Assert.Contains("Rank [hud_rank]\n        Value \"[00fffa][i][b]1/3\"", screen);

        // Three seconds into the HUD with the stick pushed down; the regexes accept a timer of
        // 00:02 or 00:03 and a three-digit speed from 100 to 199.
        screen = Fresh.Run("wait 1", "joystick 0 -1", "wait 2", "screen");
        Assert.Matches("Timer \"\\[b\\]\\[i\\]00:0[23]\"", screen);
        Assert.Matches("Speed \\[hud_speed\\]\n.*\n        Value \"\\[b\\]\\[i\\]1[0-9][0-9]\"", screen);
        Assert.Contains("Height [hud_height]\n        Value \"[00fffa][i]5", screen);
    }

    [Fact]
    public void TheJoystickDivesAndSteersThroughCheckpointsAndRingsWithTheCameraBehind()
    {
        GameSceneManager gsm = Fresh.Fly("GreenMountain_Level_01", GuidesDone);
        PlayerController player = gsm.player;
        CameraEffectCtrl effects = Camera.main.GetComponent<CameraEffectCtrl>();
        Assert.Equal("Green_Spark(Clone)", effects.spark.name);

        // Three seconds of diving, then eight of free flight, must reach at least one checkpoint
        // and one boost.
        Fresh.Run("joystick 0 -1", "wait 3", "joystick release", "wait 8");
        Assert.True(player.speedUpTimes >= 1);
        Assert.NotNull(effects.speedLine);
        Assert.True(player._currentCheckpointIndex >= 1);
        // In the player's local space, a z between -6 and -2 puts the camera 2 to 6 units behind
        // it.
        Vector3 behind = player.transform.InverseTransformPoint(Camera.main.transform.position);
        Assert.InRange(behind.z, -6f, -2f);

        float speed = player.Speed;
        int boosts = player.speedUpTimes;
        // Steering right for two seconds should turn the heading to 10 to 40 degrees and carry the
        // player past x 10; the tap then adds exactly one boost and raises the speed.
        Fresh.Run("joystick 1 0", "wait 2", "joystick release", "tap PlayerAgent(Clone)", "wait 1");
        Assert.InRange(player.transform.eulerAngles.y, 10f, 40f);
        Assert.True(player.transform.position.x > 10f);
        Assert.Equal(boosts + 1, player.speedUpTimes);
        Assert.True(player.Speed > speed);
    }

    [Fact]
    public void WingmenFollowTheirWaypointsAndAreRankedWithThePlayer()
    {
        GameSceneManager gsm = Fresh.Fly("SnowMountain_Level_01", GuidesDone);
        // The snow level has four racers, so the player ranks 1/4 after five seconds of diving.
        Assert.Contains("Value \"[00fffa][i][b]1/4\"", Fresh.Run("joystick 0 -1", "wait 5", "screen"));
        // Kept before the next wait, since it is the racer in last place that is expected to be
        // eliminated.
        BaseController last = gsm.rankList[3];

        // Eleven seconds in, one racer is out, so the rank drops to 1/3 and the elimination
        // message is on screen.
        string screen = Fresh.Run("wait 6", "screen");
        Assert.True(last.isEliminated);
        Assert.Contains("Value \"[00fffa][i][b]1/3\"", screen);
        Assert.Contains(last.characterName + " has been eliminated!", screen);
        for (int i = 0; i < gsm.wingmanAIs.Count; i++)
        {
            WingmanAIController wingman = gsm.wingmanAIs[i];
            if (wingman.isEliminated)
            {
                continue;
            }
            // Each remaining wingman must be 600 to 900 units along z, within 5 units in x of its
            // third waypoint, and on checkpoint index 2.
            Assert.InRange(wingman.transform.position.z, 600f, 900f);
            Assert.InRange(wingman.transform.position.x - gsm.curLevel.wingmanAIs[i].aiWaypoints[2].x, -5f, 5f);
            Assert.Equal(2, wingman._currentCheckpointIndex);
        }
    }

    [Fact]
    public void WithoutInputThePlayerGlidesIntoTheEndWithinAMinuteAndTheWingmenFinishTheirRoute()
    {
        GameSceneManager gsm = Fresh.Fly("GreenMountain_Level_01", GuidesDone);
        // With no input the player has not finished at 30 seconds but has by 45, so its time cost
        // must lie between 30 and 60.
        Fresh.Run("wait 30");
        Assert.False(gsm.player.finished);

        Fresh.Run("wait 15");
        Assert.True(gsm.player.ReachDestination);
        Assert.InRange(gsm.player.timeCost, 30f, 60f);
        Assert.Equal(4, gsm.player._currentCheckpointIndex);
        Fresh.Run("wait 15");
        foreach (WingmanAIController wingman in gsm.wingmanAIs)
        {
            // By 60 seconds every wingman has passed z 1450 and is no longer active.
            Assert.False(wingman.gameObject.activeInHierarchy);
            Assert.True(wingman.transform.position.z > 1450f);
        }
    }

    [Fact]
    public void WingmenReachTheEndWithinAQuarterOfADivingPlayersTime()
    {
        GameSceneManager gsm = Fresh.Fly("GreenMountain_Level_01", GuidesDone);
        // A half-strength dive gives the reference time; it must reach the end within 25 seconds.
        Fresh.Run("joystick 0 -0.5", "wait 25");
        Assert.True(gsm.player.ReachDestination);
        float diving = gsm.player.timeCost;

        gsm = Fresh.Fly("GreenMountain_Level_01", GuidesDone);
        // In the second flight the player is moved far off the route so only the wingmen race;
        // with a diving time of 20 each wingman must take 15 to 25 seconds.
        gsm.player.transform.position = new Vector3(1500, 600, 0);
        Fresh.Run("wait 30");
        foreach (WingmanAIController wingman in gsm.wingmanAIs)
        {
            Assert.True(wingman.ReachDestination);
            Assert.InRange(wingman.timeCost, diving * 0.75f, diving * 1.25f);
        }
    }

    [Fact]
    public void TimeRingsAddTimeOnATimeLimitedLevel()
    {
        GameSceneManager gsm = Fresh.Fly("Volcano_Level_01", GuidesDone);
        // The Volcano level is time-limited to 35 seconds.
        Assert.Equal(35f, gsm.curLevel.limitedDuration);
        string screen = Fresh.Run("joystick 0 -1", "wait 3", "joystick release", "wait 6", "screen");
        Assert.Contains("PickUpScore \"+3s\"", screen);
        // Measured against 35 minus assistantTimer, the band from 2.9 to 9.1 admits 3, 6 or 9
        // extra seconds, one to three "+3s" rings, with a tenth either side.
        Assert.InRange(gsm.player.Timer - (35f - gsm.player.assistantTimer), 2.9f, 9.1f);
    }

    [Fact]
    public void ScoreRingsAddScoreOnAPickUpLevel()
    {
        Fresh.Fly("GreenMountain_Level_02", GuidesDone);
        string screen = Fresh.Run("joystick 0 -1", "wait 3", "joystick release", "wait 6", "screen");
        Assert.Contains("PickUpScore \"[00b5fd][b][i]+100\"", screen);
        // The total must read 100 to 900, a whole number of hundreds.
        Assert.Matches("TotalScore \"\\[00fffa\\]\\[i\\]\\[b\\][1-9]00\"", screen);
    }

    [Fact]
    public void TiltSteersWhenTheInputTypeIsAccelerometer()
    {
        Fresh.ToMainMenu();
        PlayerData.Instance.inputType = "Accelerometer";
        // Only the first guide is marked done here, and the accelerometer setting must leave no
        // joystick on screen after the countdown.
        GameSceneManager gsm = Fresh.Enter("GreenMountain_Level_01", "isFirstLevelBeginnerGuidComplete");
        string screen = Fresh.Run("wait 9", "screen");
        Assert.DoesNotContain("Joystick", screen);

        // Tilting left and forward turns the heading to 10 to 60 degrees; a stronger left tilt
        // alone drives VerticalInput above 0.9.
        Fresh.Run("tilt -0.6 -0.5 0", "wait 3");
        Assert.InRange(gsm.player.transform.eulerAngles.y, 10f, 60f);
        Fresh.Run("tilt -0.8 0 0", "wait 2");
        Assert.True(gsm.player.VerticalInput > 0.9f);
    }

    [Fact]
    public void TheOptimizedBuildHidesTheSceneryAndUsesTheLightTrails()
    {
        Fresh.ToMainMenu();
        PlayerData.Instance.optimize = true;
        GameSceneManager gsm = Fresh.Enter("GreenMountain_Level_01");

        Assert.False(gsm.levelEnv.activeInHierarchy);
        // The optimize setting switches the foot trail to the foot variant; the first test sees
        // the plain HandTrail when it is off.
        Assert.Equal("HandTrail_Foot(Clone)", gsm.playerRightFootTrail.name);
    }
}
