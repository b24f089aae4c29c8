/*
 * Holds what the player has picked for the current session and gives access to the game's level,
 * character and terrain databases. The Selected properties look entries up by the names stored in
 * PlayerData, and setting one stores only the name, so the choice is kept whenever PlayerData
 * saves. The databases are loaded from Resources on first use and cached. The remaining flags and
 * counters live only in memory.
 */
using UnityEngine;
using QuavaVan;

public class PlayerSelectedInfo {

    public string AgentPath = "Player/PlayerAgent";

    private LevelDatabase levelData;
    private CharacterDatabase characterDatabase;
    private TerrainDatabase terrainDatabase;

    public LevelTerrain SelectedTerrain
    {
        get
        {
            return TerrainDatabaseAsset.GetTerrain(MSingleton<PlayerData>.Instance.usedTerrain);
        }
        set
        {
            MSingleton<PlayerData>.Instance.usedTerrain = value.terrainName;
        }
    }


    public Level SelectedLevel
    {
        get
        {
            return LevelDataAsset.GetLevel(MSingleton<PlayerData>.Instance.usedLevel);
        }
        set
        {
            MSingleton<PlayerData>.Instance.usedLevel = value.levelName;
        }
    }

    public Helmet SelectedHelmet
    {
        get
        {
            return CharacterDataBaseAsset.GetHelmet(MSingleton<PlayerData>.Instance.usedHelmet);
        }
        set
        {
            MSingleton<PlayerData>.Instance.usedHelmet = value.helmetName;
        }
    }



    /// <summary>
    /// There is no setter; the suit is changed by writing PlayerData.usedSuit directly.
    /// </summary>
    public Suit SelectedSuit
    {
        get
        {
            return CharacterDataBaseAsset.GetSuit(MSingleton<PlayerData>.Instance.usedSuit);
        }
    }

    public HandTrail SelectedHandTrail
    {
        get
        {
            return CharacterDataBaseAsset.GetHandTrail(MSingleton<PlayerData>.Instance.usedHandTrail);
        }
    }

    public SelectSceneStartView selectSceneStartView;

    public LevelDatabase LevelDataAsset
    {
        get
        {
            // Resources.Load with "as" yields null when the asset is absent or of another type,
            // and in that case the load is retried on the next access.
            if (levelData == null)
            {
                levelData = Resources.Load("Databases/LevelDatabase") as LevelDatabase;
            }
            return levelData;
        }
    }

    public CharacterDatabase CharacterDataBaseAsset
    {
        get
        {
            if (characterDatabase == null)
            {
                characterDatabase = Resources.Load("Databases/CharacterDatabase") as CharacterDatabase;
            }
            return characterDatabase;
        }
    }

    public TerrainDatabase TerrainDatabaseAsset
    {
        get
        {
            if (terrainDatabase == null)
            {
                terrainDatabase = Resources.Load("Databases/TerrainDatabase") as TerrainDatabase;
            }
            return terrainDatabase;
        }
    }

    public bool showFullScreenSmallAtMainMenu;

    public bool dailyBonusShowed;

    public float levelStartTime;

    public bool resetLevelStartTime;

    public int interruptCount;

    public bool adShowed;

    public bool isPlayingTutorial;

    public static PlayerSelectedInfo Instance { get { return MSingleton<PlayerSelectedInfo>.Instance; } }

    /// <summary>
    /// The constructor is private, so the instance is reached through
    /// MSingleton&lt;PlayerSelectedInfo&gt;.Instance.
    /// </summary>
    private PlayerSelectedInfo()
    {
        showFullScreenSmallAtMainMenu = true;
        resetLevelStartTime = true;
        interruptCount = 0;
        adShowed = false;
        isPlayingTutorial = false;
    }

}
