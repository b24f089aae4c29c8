/*
 * Serializable data for terrains, levels and their win conditions. A Level stores spawn poses,
 * ring and checkpoint lists, timings and rewards, and refers to its route by routeName.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LevelTerrain
{
    public string terrainName;

    public int unlockNumberOfStars;

    public int maxNumberOfStars;

    public int unlockSuperCoinPrice;

    public int levelNumber;

    public string nameForShow;
}

[System.Serializable]
public class Level {
	public int levelIndex;

    /// <summary>
    /// LevelDatabase matches this name exactly, and the text before its first underscore must be a
    /// terrain name such as Volcano for a lookup by name to find the level.
    /// </summary>
    public string levelName = string.Empty;

    public LevelType levelType;

    public LevelItemPoint playerSpawnPoint;

    public LevelItemPoint cameraSpawnPoint;

    public List<WingmanAI> wingmanAIs;

    public List<LevelItemPoint> accelerateRingSpawnPoints;

    public List<LevelItemPoint> scoreRingSpawnPoints;

    public List<LevelItemPoint> timeRingSpawnPoints;

    public LevelItemEndPoint endPoint;

    public string routeName;

    public List<LevelItemPoint> checkPoints;

    public float warmupDuration;

    public float eliminateDuration;

    public float limitedDuration;

    public int firstPassAward;

    public string spriteName;

    public int unlockSuperCoinPrice;

    /// <summary>
    /// Created with room for three conditions.
    /// </summary>
    public LevelCondition[] levelConditions = new LevelCondition[3];

    public int baseReward;

    public int rankReward;

    public float scoreRingRewardCoefficient;

    public LevelItemPoint selectLevel_ModelPoint;
}

[System.Serializable]
public class LevelCondition
{
    public ConditionType conditionType;

    public float value;

    public int reward;
}

[System.Serializable]
public class LevelItemPoint
{
    public Vector3 position;

    public Quaternion rotation;

    /// <summary>
    /// Copies the transform's world position and rotation as values, so moving the transform later
    /// does not change this point.
    /// </summary>
    public LevelItemPoint(Transform t) { 
        position = t.position;
        rotation = t.rotation;
    }
}


[System.Serializable]
public class LevelItemEndPoint : LevelItemPoint
{
    /// <summary>
    /// An extent stored alongside the copied pose; the base constructor runs first.
    /// </summary>
    public Vector3 size;
    public LevelItemEndPoint(Transform t, Vector3 s)
        : base(t) { 
        size = s;
    }
}
