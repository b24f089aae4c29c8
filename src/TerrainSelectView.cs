using UnityEngine;
using System.Collections;
using QuavaVan;
using DG.Tweening;

public class TerrainSelectView : BaseView {

	public GameObject beginner_handTarget;

	public GameObject btn_Unlock, btn_Next;
	public GameObject btn_left, btn_right;
	public GameObject terrainDescribe, lock_Terrain;

	public UILabel label_TerrainName;
	public UILabel label_Stars;
	public UILabel label_LevelNumber;
	public Renderer terrainCard;

	private int curTerrainIndex;
	private LevelTerrain[] terrains;
	private SelectSceneManager m_selectSceneManager;

	/// <summary>
	/// Every set refreshes the arrow buttons and slides the scene background to the terrain. The
	/// choice is saved only by Next.
	/// </summary>
	public int CurTerrainIndex{
		get{ return this.curTerrainIndex;}
		set{
			curTerrainIndex = value;
			this.SetTerrainSelectorBtnState();
			m_selectSceneManager.ChangeTerrain(curTerrainIndex);
		}
	}

	public override void OnEnter (QuavaVan.BaseContext context)
	{
		base.OnEnter (context);
		Init (context);

		// Until the first level is played, Next is drawn above the full-screen mask so that it is
		// the only control the player can reach.
		if(PlayerPrefs.GetInt ("isFirstLevelBeginnerGuidComplete", 0) == 0){
			MSingleton<FlurryAnalysis>.Instance.TutorialShowEvent("02");
			btn_Next.GetComponent<UIWidget>().depth = fullScreenMask.depth + 1;
			btn_Next.transform.GetChild(0).GetComponent<UIWidget>().depth = fullScreenMask.depth + 2;
		}else{
			beginner_handTarget.SetActive(false);
			fullScreenMask.gameObject.SetActive(false);
		}
	}

	public override void OnExit (QuavaVan.BaseContext context)
	{
		base.OnExit (context);
		gameObject.SetActive(false);
	}

	private void Init(BaseContext context){
		this.gameObject.SetActive (true);
		terrainDescribe.transform.localScale = Vector3.one * 0.9f;
		terrainDescribe.transform.DOScale (Vector3.one, 0.3f).SetEase(Ease.OutBack);

		m_selectSceneManager = ((TerrainSelectContext)context).selectSceneManager;
		terrains = PlayerSelectedInfo.Instance.TerrainDatabaseAsset.terrains;
		CurTerrainIndex = PlayerSelectedInfo.Instance.TerrainDatabaseAsset.GetTerrainIndex(PlayerData.Instance.usedTerrain);
		DisplayTerrainInfo(terrains[CurTerrainIndex]);
	}

	public void OnLeftBtnClick(){
		btn_left.transform.DOShakeScale (0.2f, 0.3f,10, 90,true);
		ChangeTerrain(-1);
		AudioManager.Instance.PlayBtnClick( );
	}

	public void OnRightBtnClick(){
		AudioManager.Instance.PlayBtnClick( );
		btn_right.transform.DOShakeScale (0.2f, 0.3f,10, 90,true);
		ChangeTerrain(1);
	}

	void ChangeTerrain(int dir){
		CurTerrainIndex = Mathf.Clamp(CurTerrainIndex+dir, 0, terrains.Length - 1);
		DisplayTerrainInfo(terrains[CurTerrainIndex]);
	}

	void SetTerrainSelectorBtnState(){
		btn_right.SetActive(CurTerrainIndex != terrains.Length - 1);
		btn_left.SetActive(CurTerrainIndex != 0);
	}

	public void OnUnlockBtnClick(){
		LevelTerrain terrain = terrains[CurTerrainIndex];
		if(terrain.unlockSuperCoinPrice <= PlayerData.Instance.SuperCoins){
			AudioManager.Instance.PlayBtnClickAndUnlock();
			PlayerData.Instance.SuperCoins -= terrain.unlockSuperCoinPrice;
			PlayerData.Instance.AddTerrain(terrain.terrainName, 0);
			PlayerData.Instance.Save();

			btn_Unlock.transform.DOShakeScale (0.4f, 0.3f,10, 90,true);
			DisplayTerrainInfo(terrain);
		}else{
			AudioManager.Instance.PlayBtnClick();
			int moreDiamonds = terrain.unlockSuperCoinPrice - PlayerData.Instance.SuperCoins;
			// The first diamond pack (indexes 6 to 11) that covers the shortfall is offered, as on
			// the level select.
			int packIndex = 11;
			for(int i= 6 ; i <= 11 ; i++){
				if(Platform.coinCount[i] >= moreDiamonds){
					packIndex = i;
					break;
				}
			}

			string content = string.Format(Consts.HintContent, moreDiamonds, "diamonds", Platform.coinCount[packIndex], Platform.prices[packIndex]);
			btn_Unlock.transform.DOShakeScale (0.2f, 0.3f,10, 90,true);
			ContextManager.Instance.Push(new HintWindowContext(Consts.SuperCoinHintTitle, content, true, delegate() {
				ContextManager.Instance.Push(new StoreMenuContext(false));
			}));
		}
	}

	public void OnBackBtnClick(){
		AudioManager.Instance.PlayBtnClick( );
		terrainDescribe.transform.DOScale (Vector3.one * 0.9f, 0.22f).SetEase(Ease.InBack);
		StartCoroutine(BackBtnDelay());
	}

	/// <summary>
	/// Waits for the fade to black before leaving for the main menu, as the main menu does on its
	/// way here.
	/// </summary>
	IEnumerator BackBtnDelay(){
		m_selectSceneManager.fading.fadeSpeed = 0.8f;
		float delay = m_selectSceneManager.fading.BeginFade(+1);
		yield return new WaitForSeconds(delay);
		ContextManager.Instance.Pop();
		MSingleton<SceneSwitcher>.Instance.ChangeScene(SceneEnum.StartScene);
	}

	public void OnNextBtnClick(){
		if(PlayerPrefs.GetInt ("isFirstLevelBeginnerGuidComplete", 0) == 0){
			MSingleton<FlurryAnalysis>.Instance.TutorialCompleteEvent("02");
		}
		AudioManager.Instance.PlayBtnClick( );

		// The level choice stays inside the chosen terrain: a level of another terrain gives way to
		// the terrain's first level, which every player owns.
		string terrainName = terrains[CurTerrainIndex].terrainName;
		PlayerData.Instance.usedTerrain = terrainName;
		if(PlayerData.Instance.usedLevel.Split('_')[0] != terrainName){
			PlayerData.Instance.usedLevel = PlayerSelectedInfo.Instance.LevelDataAsset.GetLevel(0, terrainName).levelName;
		}
		PlayerData.Instance.Save();

		btn_Next.transform.DOShakeScale (0.4f, 0.3f,10, 90,true).OnComplete(delegate() {
			terrainDescribe.transform.DOScale (Vector3.one * 0.9f, 0.22f).SetEase(Ease.InBack).OnComplete(delegate() {
				ContextManager.Instance.Pop();
				ContextManager.Instance.Push(new LevelSelectContex(m_selectSceneManager));
			});
		});
	}

	/// <summary>
	/// An owned terrain shows the stars won on it out of its maximum and offers Next. A locked one
	/// shows the player's star total against the stars that unlock it and offers Unlock.
	/// </summary>
	void DisplayTerrainInfo(LevelTerrain terrain){
		label_TerrainName.text = "[b][i]" + terrain.nameForShow;
		label_LevelNumber.text = "[b]" + terrain.levelNumber + " LEVELS";

		string path = string.Empty;
		switch(terrain.terrainName){
		case "GreenMountain": path = Consts.TerrainSelect_M_TerrainCard_GreenMountain; break;
		case "SnowMountain": path = Consts.TerrainSelect_M_TerrainCard_SnowMountain; break;
		case "Volcano": path = Consts.TerrainSelect_M_TerrainCard_volcano; break;
		default: break;
		}
		terrainCard.material = Resources.Load(path, typeof(Material)) as Material;

		bool isOwned = PlayerData.Instance.terrainsDictionary.ContainsKey(terrain.terrainName);
		if(isOwned){
			label_Stars.text = "[b]" + PlayerData.Instance.terrainsDictionary[terrain.terrainName] + "/" + terrain.maxNumberOfStars;
		}else{
			label_Stars.text = "[b]" + PlayerData.Instance.starsNumber + "/" + terrain.unlockNumberOfStars;
			btn_Unlock.transform.Find("Label").GetComponent<UILabel>().text = "[b]" + terrain.unlockSuperCoinPrice;
		}
		lock_Terrain.SetActive(!isOwned);
		btn_Unlock.SetActive(!isOwned);
		btn_Next.SetActive(isOwned);
	}
}
