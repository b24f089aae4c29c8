/// <summary>
/// Holds the game's compile-time settings: Resources paths for databases, prefabs, effects and
/// config tables, item tag names, base ring values, default settings, and the starting sets of
/// owned helmets, suits, hand trails, levels and terrains. DefaultInputType reuses JoystickInput,
/// and DefaultOwnedLevels reuses the three first-level names, so changing those constants changes
/// the defaults too. ControllerAbilityLimitedValue evaluates to 0.009. HintContent is a format
/// string taking four arguments, {0} to {3}. The owned-item arrays are static readonly, so the
/// references are fixed but their elements can still be changed at run time.
/// </summary>
public static class Consts
{
	//PathConst
	public const string Database_Route = "Databases/RouteDatabase";
	public const string Database_Character = "Databases/CharacterDatabase";
	public const string Database_Level = "Databases/LevelDatabase";
	public const string Database_Terrain = "Databases/TerrainDatabase";
	public const string Database_Achievement = "Databases/AchievementDatabase";
	
	public const string Camera_speedLineLoadPath						= "Effects/CameraEffects/SpeedLine";
	public const string Camera_VolcanoSparkLoadPath						= "Effects/CameraEffects/Volcano_Spark";
	public const string Camera_SnowSparkLoadPath						= "Effects/CameraEffects/Snow_Spark";
	public const string Camera_GreenSparkLoadPath						= "Effects/CameraEffects/Green_Spark";

	//CharacterItemTag
	public const string CharacterItemTag_AccelerateRing 			= "AccelerateRing";
	public const string CharacterItemTag_ScoreRing 					= "ScoreRing";
	public const string CharacterItemTag_TimeRing 					= "TimeRing";
	//CharacterItemValue
	public const float AccelerateRingBaseDuration 					= 2f;
	public const int ScoreRingBaseScore 								= 100;
	public const float TimeRingBaseTime 								= 2f;

	//LevelConst
	public const string volcanoFirstLevel 								= "Volcano_Level_01";
	public const string snowMountainFirstLevel 							= "SnowMountain_Level_01";
	public const string greenMountainFirstLevel 						= "GreenMountain_Level_01";
	//Setting
	public const bool DefaultIsJoystickMove 							= true;
	public const string DefaultInputType 								= Consts.JoystickInput;
	public const bool DefaultIsMusicON 									= true;
	public const bool DefaultIsSoundON                                  = true;
	public const bool DefaultIsNotificationON                           = true;
	public const bool DefaultIsVerticalAxisReverse 						= false;
	public const bool DefaultIsHorizontalAxisReverse 					= false;
	//PrefabPath
	public const string PlayerAgentLoadPath 							= "Player/PlayerAgent";
	public const string Level_AILoadPath 								= "AI/WingmanAI";
	public const string Level_AITitle 									= "AI/Title";
	public const string Level_AccelerateRingLoadPath					= "GameItems/AccelerateRing";
	public const string Level_ScoreRingLoadPath 						= "GameItems/ScoreRing";
	public const string Level_TimeRingLoadPath 							= "GameItems/TimeRing";
	public const string Level_EndPoint									= "GameItems/End";
	public const string Level_LevelRoute 						 		= "GameItems/LevelRoute";
	public const string JoystickInput 									= "Joystick";
	public const string AccelerometerInput 								= "Accelerometer";

	//Input
	public const float SpeedLimitedValue 								= 20f;
	public const float AccelerationLimitedValue 						= 50f;
	public const float ControllerAbilityLimitedValue 					= 9*1f/1000f;

	//Config
	public const string Config_AI										= "ConfigTables/AIConfig";
	public const string Config_HandTrail								= "ConfigTables/HandTrailConfig";
	public const string Config_Helmet 									= "ConfigTables/HelmetConfig";
	public const string COnfig_Level 									= "ConfigTables/LevelConfig";
	public const string Config_Suit 									= "ConfigTables/SuitConfig";
	public const string Config_Terrain 									= "ConfigTables/TerrainConfig";
	public const string Config_Achievement 								= "ConfigTables/AchievementConfig";


	//Level
	public const string LevelType_Rank 									= "rank";
	public const string LevelType_CoinCollection 						= "coin collection";
	public const string LevelType_Knockout 								= "knockout";
	public const string LevelType_TimeLimited 							= "time limited";
	public const string LevelCondition_FinishTheGame 					= "reach destination";
	public const string LevelCondition_GetXPlace 						= "top x";
	public const string LevelCondition_LowFlyXs 						= "ground flight more than x s";
	public const string LevelCondition_ThrougthCircleXs 				= "speed up more than x times";
	public const string LevelCondition_GetXScore 						= "coin collection more than x";
	public const string LevelCondition_FinishInXs 						= "spent time less than x s";
	public const string LevelTerrainType_Volcano 						= "Volcano";
	public const string LevelTerrainType_SnowMountain 					= "SnowMountain";
	public const string LevelTerrainType_GreenMountain 					= "GreenMountain";

	//Helmet attribute
	public const string HelmetAbilityType_AddAccelerateDuration         = "AddAccelerateDuration";
	public const string HelmetAbilityType_AddRemainTime			        = "AddRemainTime";
	public const string HelmetAbilityType_AddScore				        = "AddScore";

	//Route
	public const string Route_RouteLoadPath								= "Routes/Route";

	//LevelSelect
	public const string LevelSelect_Mark								= "SelectSceneItem/LevelMark";
	public const string LevelSelect_LevelCard							= "SelectSceneItem/LevelCard";

	//TerrainSelect
	public const string TerrainSelect_M_TerrainCard_GreenMountain		= "Effects/TerrainCardMaterial/m_card_greenMountain";
	public const string TerrainSelect_M_TerrainCard_SnowMountain		= "Effects/TerrainCardMaterial/m_card_snowMountain";
	public const string TerrainSelect_M_TerrainCard_volcano				= "Effects/TerrainCardMaterial/m_card_volcano";

	//SelectScene
	public const string SelectScene_M_BG							= "Effects/TerrainBGMaterial/m_GaussBlur";

	//Achievement
	public const string AchievementItemLoadPath							= "Achievement/AchievementItem";

	public static readonly string[] DefaultOwnedHelmets = {
		"Helmet_01_01",
		"Helmet_01_02",
		"Helmet_02_01",
		"Helmet_02_02",
		"Helmet_03_01",
		"Helmet_04_01"
	};

	public static readonly string[] DefaultOwnedSuits = {
		"Suit_01_01",
		"Suit_01_02",
		"Suit_02_01",
		"Suit_02_02",
		"Suit_03_01",
		"Suit_04_01"
	};

	public static readonly string[] DefaultOwnedHandTrails = {
		"HandTrail_01"
	};

	public static readonly string[] DefaultOwnedLevels = {
		volcanoFirstLevel,
		snowMountainFirstLevel,
		greenMountainFirstLevel
	};

	public static readonly string[] DefaultOwnedTerrains = {
		LevelTerrainType_GreenMountain
	};
	//store
	public const string HelicopterLoadPath								= "GameItems/Helicopter";
	public const string SuperCoinHintTitle                              = "Not enough diamonds!";
	public const string CoinHintTitle                                   = "Not enough coin!";
	public const string HintContent                                     = "You need {0} more {1}.\nBuy {2} for US $ {3}?";
	public const string Gift_01											= "Gifts/Giftpack1";
	public const string Gift_02											= "Gifts/Giftpack2";
	//ad
	public const float adFrequency										= 60f;

	// value index
	public const string Value_Tutorial_01                               = "01";
    public const string Value_Tutorial_02                               = "02";
    public const string Value_Tutorial_03                               = "03";
    public const string Value_Tutorial_04                               = "04";
    public const string Value_Tutorial_05                               = "05";
    public const string Value_Tutorial_06                               = "06";
    public const string Value_Tutorial_07                               = "07";
    public const string Value_Tutorial_08                               = "08";
    public const string Value_Tutorial_09                               = "09";
    public const string Value_Tutorial_10                               = "10";
    public const string Value_Tutorial_11                               = "11";
    public const string Value_Tutorial_12                               = "12";
    public const string Value_Tutorial_13                               = "13";
    public const string Value_Tutorial_14                               = "14";
    public const string Value_Tutorial_15                               = "15";
    public const string Value_Tutorial_16                               = "16";
    public const string Value_Tutorial_17                               = "17";
    public const string Value_Tutorial_18                               = "18";
    public const string Value_Tutorial_19                               = "19";
}
