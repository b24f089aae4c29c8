/*
 * Keeps the player's owned items, equipped choices, progress, settings and counters, and stores
 * them in a binary file under Application.persistentDataPath. Because the private constructor
 * calls Load, the first access through MSingleton<PlayerData>.Instance either reads save.bin or,
 * if it is absent, builds defaults with NewSave and writes them at once. Save and Read walk the
 * fields in the same order with the same types. Any new field must be added at the same position
 * in both methods, or every value after it is read from the wrong bytes. The Coins and SuperCoins
 * setters raise change events.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using QuavaVan;

public class PlayerData {
	public event Action<int> OnCoinChangeEvent;
	public event Action<int> OnSuperCoinChangeEvent;

	private int version;
	private int m_coins;
	private int m_superCoins;

	/// <summary>
	/// Field initializers run before the constructor body, so the path is ready when Load runs.
	/// </summary>
	private string saveFile = Application.persistentDataPath + "/save.bin";
	public List<string> helmets = new List<string>();
	/// <summary>
	/// Maps suit name to upgrade level; the level indexes the suit's attribute array in
	/// PlayerController.RestPlayer.
	/// </summary>
	public Dictionary<string,int> suitsDictionary = new Dictionary<string,int>();
	public List<string> handTrails = new List<string>();

	public Dictionary<string,int> levelsDictionary = new Dictionary<string,int>();
	public Dictionary<string,int> terrainsDictionary = new Dictionary<string,int>();
	public Dictionary<string,int> achievementsDictionary = new Dictionary<string,int>();

	public string usedHelmet;
	public string usedSuit;
	public string usedHandTrail;
	public string usedLevel;
	public string usedTerrain;

	public string inputType;
	public bool isMusicON;
	public bool isSoundON;
	public bool isNotificationON;
	public bool isJoystickMove;
	public bool isVerticalAxisReverse;

	public int flyTimes;
	public int passRingNumber;
	public int scoreInPickUpCollection;
	public int suitUpgradeTimes;
	public int starsNumber;
	public bool showBeginnerGuide;
	public bool optimize;

	public int numberOfWin;
	public int numberOfLose;

	/// <summary>
	/// Keyed by level name and filled from all three level lists in NewSave, with each value
	/// starting at 0.
	/// </summary>
	public Dictionary<string, int> levelFirstPlayDictionary = new Dictionary<string, int>();
	public bool purchaseFistSell;
	public bool purchaseSecondSell;

	public static PlayerData Instance { get { return QuavaVan.MSingleton<PlayerData>.Instance; } }

	private PlayerData()
	{
		Load ();
	}

	public int Coins{
		get {
			return m_coins;
		}
		set {
			m_coins = value;
			if (OnCoinChangeEvent != null)
				OnCoinChangeEvent (value);
		}
	}

	public int SuperCoins{
		get {
			return m_superCoins;
		}
		set {
			m_superCoins = value;
			if (OnSuperCoinChangeEvent != null)
				OnSuperCoinChangeEvent (value);
		}
	}

	public void AddHelmet(string name){

		// Duplicate names are ignored, so the list holds each helmet once.
		if( helmets.Contains(name) )
			return;;

		helmets.Add(name);
	}


	/**
	 * 改变衣服信息
	 * */
	public void SuitLevelUp(string name,int targetLevel){

		// Only suits already owned are updated, and the target level replaces the old one, so it
		// can also lower it.
		if( suitsDictionary.ContainsKey(name)){
			suitsDictionary[name] = targetLevel;
		}
	}

	public void AddSuit(string name){

		// A new suit starts at level 0, the first entry of its attribute array.
		if( suitsDictionary.ContainsKey(name))
			return;

		
		suitsDictionary.Add(name,0 );
	}

	public void AddHandTrail(string name){
		if( handTrails.Contains(name) )
			return;;
		
		handTrails.Add (name);
	}

	/// <summary>
	/// Keeps the highest progress seen: with 2 stored, passing 1 leaves 2 and passing 3 stores 3.
	/// AddTerrain and AddAchievement follow the same rule.
	/// </summary>
	public void AddLevel(string name,int progress){

		if(levelsDictionary.ContainsKey (name)){

			if( progress > levelsDictionary[name] ){
				
				levelsDictionary[name] = progress;
			}
		} else {
			levelsDictionary.Add(name,progress);
		}
	}

	public void AddTerrain(string name,int progress){
		if(terrainsDictionary.ContainsKey (name)){
			
			if( progress > terrainsDictionary[name] ){
				
				terrainsDictionary[name] = progress;
			}
		} else {
			terrainsDictionary.Add(name,progress);
		}
	}
	
	public void AddAchievement(string name,int progress){
		if (achievementsDictionary.ContainsKey (name)){
			if (progress > achievementsDictionary[name]){
				achievementsDictionary[name] = progress;
			}
		}
		else{
			achievementsDictionary.Add (name,progress);
		}
	}
	
	public void Load () {
		if (File.Exists (saveFile) ){
			Read();
		} else {
			NewSave();
		}
	}

	/// <summary>
	/// The helmet and suit loops stop five entries short of their arrays, so the last five defaults
	/// are not granted. The first entry of each array becomes the equipped item.
	/// </summary>
	public void NewSave () {
		helmets.Clear();
		suitsDictionary.Clear();
		handTrails.Clear();
		version = 1;
		Coins = 1;
		SuperCoins = 0;
		
		for( int i =0 ; i< Consts.DefaultOwnedHelmets.Length -5 ; ++i ){
			helmets.Add( Consts.DefaultOwnedHelmets[i]);
		}
		usedHelmet = Consts.DefaultOwnedHelmets[0];

		for( int i =0 ; i< Consts.DefaultOwnedSuits.Length - 5 ; ++i ){
			suitsDictionary.Add(Consts.DefaultOwnedSuits[i],0 );
		}
		usedSuit = Consts.DefaultOwnedSuits[0];

		for( int i =0 ; i< Consts.DefaultOwnedHandTrails.Length ; ++i ){
			handTrails.Add (Consts.DefaultOwnedHandTrails[i]);
		}
		usedHandTrail = Consts.DefaultOwnedHandTrails[0];


		for( int i =0 ; i< Consts.DefaultOwnedLevels.Length ; ++i ){
			levelsDictionary.Add(Consts.DefaultOwnedLevels[i],0);
		}
		usedLevel = Consts.DefaultOwnedLevels[0];

		for( int i =0 ; i< Consts.DefaultOwnedTerrains.Length ; ++i ){
			terrainsDictionary.Add(Consts.DefaultOwnedTerrains[i],0);
		}
		usedTerrain = Consts.DefaultOwnedTerrains[0];

		inputType = "Joystick";
		isJoystickMove = true;
		isMusicON = true;
		isSoundON = true;
		isNotificationON = true;
		isVerticalAxisReverse = false;

		flyTimes = 0;
		passRingNumber = 0;
		scoreInPickUpCollection = 0;
		suitUpgradeTimes = 0;
		starsNumber = 0;
		showBeginnerGuide = true;
		optimize = true;

		levelFirstPlayDictionary = new Dictionary<string, int>();
		// The level lists come from the PlayerSelectedInfo singleton. Add throws ArgumentException
		// if a level name appears twice across the three lists.
		List<Level> greenLevels = MSingleton<PlayerSelectedInfo>.Instance.LevelDataAsset.levelList_GreenMountain;
		List<Level> snowLevels = MSingleton<PlayerSelectedInfo>.Instance.LevelDataAsset.levelList_SnowMountain;
		List<Level> volcanoLevels = MSingleton<PlayerSelectedInfo>.Instance.LevelDataAsset.levelList_Volcano;
		for(int i = 0; i < greenLevels.Count; i++){
			levelFirstPlayDictionary.Add(greenLevels[i].levelName, 0);
		}
		for(int i = 0; i < snowLevels.Count; i++){
			levelFirstPlayDictionary.Add(snowLevels[i].levelName, 0);
		}
		for(int i = 0; i < volcanoLevels.Count; i++){
			levelFirstPlayDictionary.Add(volcanoLevels[i].levelName, 0);
		}

		numberOfWin = 0;
		numberOfLose = 0;
		
		purchaseFistSell = false;
		purchaseSecondSell = false;

		// Writing straight away means the next Load finds a file and takes the Read path.
		Save();
	}

	public void Save () {
		// FileMode.Create truncates any existing file, so each save replaces the whole file.
		BinaryWriter writer = new BinaryWriter(new FileStream(saveFile, FileMode.Create)) ;
		writer.Write(version);
		writer.Write(Coins);
		writer.Write(SuperCoins);

		writer.Write(helmets.Count);
		for( int i = 0 ; i < helmets.Count ; ++i ){
			writer.Write( helmets[i] );
		}
		writer.Write(usedHelmet);

		// Each dictionary is written as its count followed by key and value pairs; Read uses the
		// count to know how many pairs follow.
		writer.Write(suitsDictionary.Count);
		foreach( KeyValuePair<string,int> t in suitsDictionary ){
			writer.Write(t.Key);
			writer.Write(t.Value);
		}
		writer.Write(usedSuit);

		writer.Write (handTrails.Count);
		for (int i = 0; i < handTrails.Count; ++i) {
			writer.Write (handTrails[i]);
		}
		writer.Write (usedHandTrail);

		writer.Write(levelsDictionary.Count);
		foreach( KeyValuePair<string,int> l in levelsDictionary){
			writer.Write(l.Key);
			writer.Write(l.Value);
		}
		writer.Write(usedLevel);

		writer.Write(terrainsDictionary.Count);
		foreach( KeyValuePair<string,int> t in terrainsDictionary ){
			writer.Write(t.Key);
			writer.Write(t.Value);
		}
		writer.Write(usedTerrain);

		writer.Write(achievementsDictionary.Count);
		foreach( KeyValuePair<string,int> t in achievementsDictionary ){
			writer.Write(t.Key);
			writer.Write(t.Value);
		}

		// BinaryWriter prefixes each string with its length and throws on a null string, so all
		// five equipped names and inputType must be set before saving.
		writer.Write (inputType);
		writer.Write (isJoystickMove);
		writer.Write (isMusicON);
		writer.Write (isSoundON);
		writer.Write (isNotificationON);
		writer.Write (isVerticalAxisReverse);

		writer.Write(flyTimes);
		writer.Write(passRingNumber);
		writer.Write(scoreInPickUpCollection);
		writer.Write(suitUpgradeTimes);
		writer.Write(starsNumber);
		writer.Write(showBeginnerGuide);
		writer.Write(optimize);

		writer.Write (levelFirstPlayDictionary.Count);
		foreach (KeyValuePair<string,int> t in levelFirstPlayDictionary)
		{
			writer.Write(t.Key);
			writer.Write(t.Value);
		}

		writer.Write (numberOfWin);
		writer.Write (numberOfLose);
		writer.Write (purchaseFistSell);
		writer.Write (purchaseSecondSell);
		writer.Close();
	}

	public void Read () {
		using BinaryReader reader = new BinaryReader(new FileStream(saveFile, FileMode.Open)) ;
		// Setting Coins and SuperCoins through their properties raises the change events while the
		// file is being read.
		version = reader.ReadInt32();
		Coins = reader.ReadInt32();
		SuperCoins = reader.ReadInt32 ();

		// Each collection is cleared before refilling so a repeated Read does not accumulate
		// entries; a duplicate key in the file would make Add throw.
		helmets.Clear();
		int helmetCount = reader.ReadInt32();
		for( int i = 0 ; i < helmetCount ; ++i ){
			string tmp = reader.ReadString();
			helmets.Add(tmp);
		}
		usedHelmet = reader.ReadString();

		suitsDictionary.Clear();
		int suitCount = reader.ReadInt32();
		for( int i =0 ; i < suitCount; ++i ){
			string name = reader.ReadString();
			int progress = reader.ReadInt32();
			suitsDictionary.Add(name,progress);
		}
		usedSuit = reader.ReadString();

		handTrails.Clear ();
		int handTrailCount = reader.ReadInt32();
		for(int i=0; i < handTrailCount; ++i ){
			string tmp = reader.ReadString();
			handTrails.Add(tmp);
		}
		usedHandTrail = reader.ReadString ();

		levelsDictionary.Clear();
		int tmpCount = reader.ReadInt32();
		for( int i =0 ; i < tmpCount; ++i ){
			string name = reader.ReadString();
			int progess = reader.ReadInt32();
			levelsDictionary.Add(name,progess);
		}
		usedLevel = reader.ReadString();

		terrainsDictionary.Clear();
		tmpCount = reader.ReadInt32();
		for( int i =0 ; i < tmpCount; ++i ){
			string tmp = reader.ReadString();
			int progetss = reader.ReadInt32();
			terrainsDictionary.Add(tmp,progetss);
		}
		usedTerrain = reader.ReadString();

		achievementsDictionary.Clear();
		tmpCount = reader.ReadInt32 ();
		for (int i = 0; i < tmpCount; ++i) {
			string name = reader.ReadString();
			int progress = reader.ReadInt32();
			achievementsDictionary.Add(name,progress);
		}
		inputType = reader.ReadString ();
		isJoystickMove = reader.ReadBoolean ();
		isMusicON = reader.ReadBoolean ();
		isSoundON = reader.ReadBoolean ();
		isNotificationON = reader.ReadBoolean ();
		isVerticalAxisReverse = reader.ReadBoolean ();
		flyTimes = reader.ReadInt32();
		passRingNumber = reader.ReadInt32();
		scoreInPickUpCollection = reader.ReadInt32();
		suitUpgradeTimes = reader.ReadInt32();
		starsNumber = reader.ReadInt32();
		showBeginnerGuide = reader.ReadBoolean();
		optimize = reader.ReadBoolean();

		levelFirstPlayDictionary.Clear();
		tmpCount = reader.ReadInt32();
		for (int i = 0; i < tmpCount; ++i) {
			string name = reader.ReadString();
			int times = reader.ReadInt32();
			levelFirstPlayDictionary.Add(name,times);
		}

		numberOfWin = reader.ReadInt32();
		numberOfLose = reader.ReadInt32();
		purchaseFistSell = reader.ReadBoolean();
		purchaseSecondSell = reader.ReadBoolean();

		reader.Close();
	}

}
