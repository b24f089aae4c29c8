/*
 * Drives the level picker for the player's current terrain. OnEnter runs Init, which picks that
 * terrain's level list, builds one card per level in a centering scroll grid and restores the
 * saved level as the current index. Arrow buttons and drag-end events all change the index through
 * CurLevelIdnex, whose setter refreshes the arrows and saves the level as used when it is
 * unlocked; DisplayLevelInfo then redraws the type, conditions, stars and the Next or Unlock
 * button. Unlocking spends diamonds or, when short, opens a HintWindowContext leading to the
 * store, while Back and Next pop this context and push the terrain or character screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using QuavaVan;
using DG.Tweening;

/// <summary>
/// Hands the scene's SelectSceneManager to the view, which passes it on to the character screen.
/// </summary>
public class LevelSelectContex : BaseContext {
	public SelectSceneManager selectSceneManager;
	public LevelSelectContex(SelectSceneManager ssm):base(QuavaVan.UIType.LevelSelect){
		this.selectSceneManager = ssm;
	}
}

public class LevelSelectView : BaseView {
	
	public GameObject beginner_handTarget;

	public GameObject btn_Unlock, btn_Next;
	public UILabel[] lable_LevelCondition;

	public UISprite[] sprite_ConditionStars;

	public UISprite sprite_LevelType;
	public UILabel label_LevelType;
	public UILabel lable_FirstPass;

	public GameObject levelDescribe,levelScrollView;
	public GameObject btn_left,btn_right;

	public UIGrid grid_levels;
	private int curLevelIdnex;
	private int levelCount;
	
	/// <summary>
	/// Assigning this has side effects: the arrows are shown or hidden, and the level becomes
	/// PlayerData.usedLevel and is saved only if it is already in levelsDictionary, so a locked
	/// level is never stored as used.
	/// </summary>
	public int CurLevelIdnex{
		get{ return this.curLevelIdnex;}
		set{ 
			curLevelIdnex = value; 
			this.SetLevelSelectorBtnClick();
			string levelName = PlayerSelectedInfo.Instance.LevelDataAsset.GetLevel(curLevelIdnex, terrainName).levelName;
			if(PlayerData.Instance.levelsDictionary.ContainsKey(levelName)){
				PlayerData.Instance.usedLevel = levelName;
				PlayerData.Instance.Save();
			}
		}
	}

	private SelectSceneManager m_selectSceneManager;

	private string terrainName;
	private int terrainIndex;
	private Camera uiCamera;
	/// <summary>
	/// Levels of the current terrain; card i in the grid is built from element i and named i.
	/// </summary>
	List<Level> m_currentTerrainLevels;
	GameObject[] m_levelMarksArray;

	public override void OnEnter (QuavaVan.BaseContext context)
	{
		base.OnEnter (context);
		Init (context);

		// Two tutorial flags stored in PlayerPrefs, where 0 means that guide step is not done yet.
		int isFirstLevelBeginnerGuidComplete = PlayerPrefs.GetInt ("isFirstLevelBeginnerGuidComplete", 0);
		int isTrailBeginnerGuideComplete = PlayerPrefs.GetInt ("isTrailBeginnerGuideComplete", 0);

		levelScrollView.gameObject.SetActive (true);
		// The feature view opens only when isRatingShow is 1 and the trail guide is done; OnPause
		// hides it again.
		if(PlayerPrefs.GetInt("isRatingShow",0)==1&&isTrailBeginnerGuideComplete ==1 ){
			Platform.ShowFeatureView ();
		}
		// While either guide is unfinished, the scroll view cannot be dragged and Next, with its
		// first child, is drawn above fullScreenMask, leaving it the one reachable control. If
		// both guides are unfinished, the first guide's tutorial event is the one logged.
		if(isFirstLevelBeginnerGuidComplete == 0 || isTrailBeginnerGuideComplete == 0){
			if(isFirstLevelBeginnerGuidComplete == 0 ){
				MSingleton<FlurryAnalysis>.Instance.TutorialShowEvent("03");
			}else if(isTrailBeginnerGuideComplete == 0){
				MSingleton<FlurryAnalysis>.Instance.TutorialShowEvent("10");
			}
			levelScrollView.GetComponent<UIScrollView>().enabled = false;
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
		// Removes the handler added in InitCenterOnChild, so re-entering does not subscribe it a
		// second time.
		levelScrollView.GetComponent<UIScrollView>().onDragFinished -= ScrollViewDragFinish;
		gameObject.SetActive(false);
	}

	public override void OnPause (QuavaVan.BaseContext context)
	{
		base.OnPause (context);
		Platform.HideFeatureView();
	}

	public override void OnResume (QuavaVan.BaseContext context)
	{
		base.OnResume (context);

	}
	private void Init(BaseContext context){
		this.gameObject.SetActive (true);
		// Each card is one screen wide, so centering a card shows exactly one level.
		grid_levels.cellWidth = fullScreenWidget.width;
		// Both panels grow from 90% to full size with an overshoot as the screen opens.
		levelDescribe.transform.localScale = Vector3.one * 0.9f;
		levelDescribe.transform.DOScale (Vector3.one, 0.3f).SetEase(Ease.OutBack);
		levelScrollView.transform.localScale = Vector3.one * 0.9f;
		levelScrollView.transform.DOScale (Vector3.one, 0.3f).SetEase(Ease.OutBack);
		
		uiCamera = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
		terrainName = PlayerData.Instance.usedTerrain;

		m_selectSceneManager = ((LevelSelectContex)context).selectSceneManager;
		Level curLevel = PlayerSelectedInfo.Instance.SelectedLevel;

		// terrainIndex, from 1 to 3, is the number before the dash on card labels and picks the
		// card sprite prefix. Any other terrain name builds no cards and leaves the list and count
		// unchanged.
		switch(terrainName){
		case "Volcano":
			m_currentTerrainLevels = PlayerSelectedInfo.Instance.LevelDataAsset.levelList_Volcano;
			levelCount = PlayerSelectedInfo.Instance.LevelDataAsset.levelList_Volcano.Count;
			terrainIndex = 3;
			GenerateLevelCards(m_currentTerrainLevels);
			break;
		case "SnowMountain":
			m_currentTerrainLevels = PlayerSelectedInfo.Instance.LevelDataAsset.levelList_SnowMountain;
			levelCount = PlayerSelectedInfo.Instance.LevelDataAsset.levelList_SnowMountain.Count;
			terrainIndex = 2;
			GenerateLevelCards(m_currentTerrainLevels);
			break;
		case "GreenMountain":
			m_currentTerrainLevels = PlayerSelectedInfo.Instance.LevelDataAsset.levelList_GreenMountain;
			levelCount = PlayerSelectedInfo.Instance.LevelDataAsset.levelList_GreenMountain.Count;
			terrainIndex = 1;
			GenerateLevelCards(m_currentTerrainLevels);
			break;
		default: break;
		}

		// Set once levelCount holds this terrain's count, which the right-arrow check reads.
		CurLevelIdnex = PlayerSelectedInfo.Instance.LevelDataAsset.GetLevelIndex(PlayerData.Instance.usedLevel);

		// The details come from SelectedLevel, while the card to center comes from usedLevel
		// through CurLevelIdnex.
		DisplayLevelInfo (curLevel);
	}

	void GenerateLevelCards(List<Level> levelList){
		// DestroyImmediate removes the child at once, so childCount falls on each pass; a deferred
		// destroy would leave the count unchanged and this loop would not end.
		while(grid_levels.transform.childCount >0){
			GameObject.DestroyImmediate(grid_levels.transform.GetChild(0).gameObject);
		}

		GameObject levelCard = Resources.Load("SelectSceneItem/LevelCard") as GameObject;
		for(int i=0; i<levelList.Count;i++){
			GameObject go = Instantiate(levelCard) as GameObject;

			// The label reads terrain-level, so the third volcano level is labeled 3-3.
			go.transform.Find("Label").GetComponent<UILabel>().text = "[b][i]"+terrainIndex+"-"+(i+1);

			Transform starTrans = go.transform.Find("Complete");

			// Counts the set bits among bits 0 to 2 of the saved progress. Progress 5 (binary 101)
			// gives 2, which lights the first two small stars whichever bits were set, and a level
			// missing from levelsDictionary shows none.
			int levelProgress = 0;
			bool isCompleteFirst = PlayerData.Instance.levelsDictionary.ContainsKey(levelList[i].levelName);
			if(isCompleteFirst){
				int progress = PlayerData.Instance.levelsDictionary[levelList[i].levelName];
				for(int j=0; j<3; j++){
					if((progress & (int)Mathf.Pow(2,j)) == (int)Mathf.Pow(2,j)){
						levelProgress++;
					}
				}
			}

			for(int j=0; j<3; j++){
				if(j < levelProgress){
					starTrans.GetChild(j).GetComponent<UISprite>().spriteName = "Star_small_color";
				}else{
					starTrans.GetChild(j).GetComponent<UISprite>().spriteName = "Star_small_empty";
				}
			}

			// The name is the list index, which ScrollViewDragFinish parses back to find the
			// centered level.
			go.name = i.ToString();
			go.transform.parent = grid_levels.transform;
			go.transform.localScale = Vector3.one;
			string spritePrefix = string.Empty;

			switch(terrainIndex){
			case 1: spritePrefix = "g"; break;
			case 2: spritePrefix = "s"; break;
			case 3: spritePrefix = "v"; break;
			default: break;
			}

			// Sprites cycle through four per terrain, so index 5 on SnowMountain gives s2.
			go.GetComponent<UISprite>().spriteName = spritePrefix + (i%4 + 1);
		}

		// Centering is deferred because the new cards are not laid out yet.
		StartCoroutine(InitCenterOnChild());
	}

	IEnumerator InitCenterOnChild(){
		// Waits for one frame end before repositioning and another so the grid positions are
		// applied before Recenter and CenterOn read them; the drag handler is attached only after
		// that.
		yield return new WaitForEndOfFrame();
		grid_levels.repositionNow = true;
		yield return new WaitForEndOfFrame();
		
		levelScrollView.GetComponent<UIScrollView>().onDragFinished += ScrollViewDragFinish;
		grid_levels.GetComponent<UICenterOnChild>().Recenter();
		// Uses CurLevelIdnex as a child index, relying on the cards being children in list order.
		grid_levels.GetComponent<UICenterOnChild>().CenterOn(grid_levels.transform.GetChild(CurLevelIdnex));
	}

	public void OnLeftBtnClick(){
		btn_left.transform.DOShakeScale (0.2f, 0.3f,10, 90,true);
		ChangeLevel(-1);
		AudioManager.Instance.PlayBtnClick( );
	}

	public void OnRightBtnClick(){
		AudioManager.Instance.PlayBtnClick( );
		btn_right.transform.DOShakeScale (0.2f, 0.3f,10, 90,true);
		ChangeLevel(1);
	}

	void ChangeLevel(int dir){
		// The index is clamped to the list, so Left on index 0 stays at 0. The setter runs before
		// the details and the centering use the new index.
		CurLevelIdnex = Mathf.Clamp(CurLevelIdnex+dir, 0, levelCount - 1);
		DisplayLevelInfo(m_currentTerrainLevels[CurLevelIdnex]);
		grid_levels.GetComponent<UICenterOnChild>().CenterOn(grid_levels.transform.GetChild(CurLevelIdnex));
	}
	void SetLevelSelectorBtnClick(){
		// With one level both arrows hide, since index 0 is both first and last.
		if (CurLevelIdnex == levelCount - 1)
			btn_right.SetActive(false);
		else
			btn_right.SetActive(true);

		if (CurLevelIdnex == 0)
			btn_left.SetActive (false);
		else
			btn_left.SetActive (true);
	}

	public void ScrollViewDragFinish(){
		// When no card is centered, the index and details stay as they were.
		if(grid_levels.GetComponent<UICenterOnChild>().centeredObject == null) return;
		// Parses the card name set in GenerateLevelCards; the setter call also saves the level as
		// used when it is unlocked.
		CurLevelIdnex = System.Convert.ToInt32(grid_levels.GetComponent<UICenterOnChild>().centeredObject.name);
		DisplayLevelInfo (m_currentTerrainLevels[CurLevelIdnex]);
	}

	public void OnUnlockBtnLick(){
		Level level = PlayerSelectedInfo.Instance.LevelDataAsset.GetLevel(m_currentTerrainLevels[CurLevelIdnex].levelName);
		// When affordable, the diamonds are spent and AddLevel records the level with progress 0,
		// meaning unlocked with no stars, which DisplayLevelInfo then shows with Next and the
		// first-pass award.
		if(level.unlockSuperCoinPrice <= PlayerData.Instance.SuperCoins){
			AudioManager.Instance.PlayBtnClickAndUnlock();
			PlayerData.Instance.SuperCoins -= level.unlockSuperCoinPrice;
			PlayerData.Instance.AddLevel(level.levelName, 0);
			PlayerData.Instance.usedLevel = level.levelName;
			PlayerData.Instance.Save();

			btn_Unlock.transform.DOShakeScale (0.4f, 0.3f,10, 90,true);
			DisplayLevelInfo(level);
		}else{
			AudioManager.Instance.PlayBtnClick();
			// Offers the first pack among indexes 6 to 11 whose coinCount covers the shortfall,
			// falling back to 11. For example, a price of 50 with 20 diamonds leaves 30 short and
			// takes the first pack of at least 30.
			int moreDiamonds = level.unlockSuperCoinPrice - PlayerData.Instance.SuperCoins;
			int packIndex = 11;
			for(int i= 6 ; i <= 11 ; i++){
				if(Platform.coinCount[i] >= moreDiamonds){
					packIndex = i;
					break;
				}
			}
			
			string content = string.Format("You need {0} more {1}.\nBuy {2} for US $ {3}?", moreDiamonds, "diamonds", Platform.coinCount[packIndex], Platform.prices[packIndex]);
			btn_Unlock.transform.DOShakeScale (0.2f, 0.3f,10, 90,true);
			// Yes pops this hint, then pushes the store.
			ContextManager.Instance.Push(new HintWindowContext("Not enough diamonds!", content, true, delegate() {
				ContextManager.Instance.Push(new StoreMenuContext(false));
			}));
		}
	}

	public void OnBackBtnClick(){
		AudioManager.Instance.PlayBtnClick( );
		// The shrink tween is started, but the pop and push below do not wait for it.
		Sequence mySeq = DOTween.Sequence();

		Tweener scaleTween = levelDescribe.transform.DOScale (Vector3.one * 0.9f, 0.22f).SetEase(Ease.InBack);
		mySeq.Join(scaleTween);
		
		levelScrollView.gameObject.SetActive (false);
		ContextManager.Instance.Pop();
		// Goes back to terrain selection, finding SelectSceneManager by name instead of using
		// m_selectSceneManager.
		ContextManager.Instance.Push(new TerrainSelectContext(GameObject.Find("SelectSceneManager").GetComponent<SelectSceneManager>()));
	}

	public void OnNextBtnClick(){
		int isComplete = PlayerPrefs.GetInt ("isFirstLevelBeginnerGuidComplete", 0);
		int isTrailBeginnerGuildComplete = PlayerPrefs.GetInt ("isTrailBeginnerGuideComplete", 0);
		// Logs completion of whichever guide step is first unfinished, matching the show event in
		// OnEnter.
		if(isComplete == 0){
			MSingleton<FlurryAnalysis>.Instance.TutorialCompleteEvent("03");
		}else if( isTrailBeginnerGuildComplete == 0){
			MSingleton<FlurryAnalysis>.Instance.TutorialCompleteEvent("10");
		}

		AudioManager.Instance.PlayBtnClick( );
		// The screen changes only after the button shake ends and then the panel shrink ends, in
		// that order; the scroll view hides as the shrink starts.
		btn_Next.transform.DOShakeScale (0.4f, 0.3f,10, 90,true).OnComplete(delegate() {
			Sequence mySeq = DOTween.Sequence();		
			Tweener scaleTween = levelDescribe.transform.DOScale (Vector3.one * 0.9f, 0.22f).SetEase(Ease.InBack);
			mySeq.Join(scaleTween);
			
			levelScrollView.gameObject.SetActive (false);

			mySeq.OnComplete(delegate() {
				ContextManager.Instance.Pop();
				ContextManager.Instance.Push(new CharacterSelectContext(m_selectSceneManager, false, true));
			});
		});
	}

	void DisplayLevelInfo(Level level){
		// A type outside these four leaves the previous icon and text in place.
		switch(level.levelType){
		case LevelType.Rank: 
			sprite_LevelType.spriteName="Icon_speed"; 
			label_LevelType.text = "[i][b]SPEED[/b][/i]"; 
			break;
		case LevelType.PickUpCollection: 
			sprite_LevelType.spriteName="Icon_score"; 
			label_LevelType.text = "[i][b]SCORE[/b][/i]"; 
			break;
		case LevelType.Eliminate: 
			sprite_LevelType.spriteName="Icon_knockout"; 
			label_LevelType.text = "[i][b]KNOCK OUT[/b][/i]"; 
			break;
		case LevelType.TimeLimited: 
			sprite_LevelType.spriteName="Icon_time"; 
			label_LevelType.text = "[i][b]TIME[/b][/i]"; 
			break;
		default: break;
		}

		// Fills one label per slot, so levelConditions needs at least as many entries as
		// lable_LevelCondition.
		for(int i=0;i<lable_LevelCondition.Length; i++){
			switch(level.levelConditions[i].conditionType){
			case ConditionType.FinishTheGame: 
				lable_LevelCondition[i].text= "Finish the game.[-]"; break;
			case ConditionType.GetXplace:
				string ordinalSuffix = string.Empty;
				// Picks the ordinal for the place, so 2 gives Get 2nd place. and 4 gives Get 4th
				// place.
				if(level.levelConditions[i].value == 1){
					ordinalSuffix = "st";
				}else if(level.levelConditions[i].value == 2){
					ordinalSuffix = "nd";
				}else if(level.levelConditions[i].value == 3){
					ordinalSuffix = "rd";
				}else{
					ordinalSuffix = "th";
				}
				lable_LevelCondition[i].text = string.Format("Get {0}" + ordinalSuffix + " place.", level.levelConditions[i].value); 
				break;
			case ConditionType.LowFlyXs: 
				lable_LevelCondition[i].text= string.Format("Low fly {0}s.", level.levelConditions[i].value); 
				break;
			case ConditionType.ThroughXCircle: 
				lable_LevelCondition[i].text= string.Format("Througth {0} circle.", level.levelConditions[i].value); 
				break;
			case ConditionType.GetXScore: 
				lable_LevelCondition[i].text= string.Format("Get {0} Score.", level.levelConditions[i].value); 
				break;
			case ConditionType.FinishInXs: 
				lable_LevelCondition[i].text= string.Format("Finish in {0}s.", level.levelConditions[i].value); 
				break;
			default: break;
			}
			// The first condition is drawn green and the rest blue.
			if(i == 0){
				lable_LevelCondition[i].color = new Color(47/255f, 1, 0);
			}else{
				lable_LevelCondition[i].color = new Color(0, 181/255f, 253/255f);
			}
		}

		bool isCompleted = PlayerData.Instance.levelsDictionary.ContainsKey(level.levelName);
		if(isCompleted){
			// A stored progress of 0 means unlocked but with no stars yet, so the first-pass award
			// is still shown.
			if(PlayerData.Instance.levelsDictionary[level.levelName] == 0){
				lable_FirstPass.parent.gameObject.SetActive(true);
				lable_FirstPass.text = "[b][i]X"+level.firstPassAward+"[/i][/b]";
			}else{
				lable_FirstPass.parent.gameObject.SetActive(false);
			}
			
			btn_Next.SetActive(true);
			btn_Unlock.SetActive(false);
			SetConditionStars(PlayerData.Instance.levelsDictionary[level.levelName]);
		}else{
			lable_FirstPass.parent.gameObject.SetActive(false);
			// A locked level offers Unlock only when the level before it in this terrain is in
			// levelsDictionary; otherwise neither Unlock nor Next shows.
			int levelIndex = PlayerSelectedInfo.Instance.LevelDataAsset.GetLevelIndex(level.levelName);
			
			string lastLevelName = PlayerSelectedInfo.Instance.LevelDataAsset.GetLevel(levelIndex-1, terrainName).levelName;
			if(PlayerData.Instance.levelsDictionary.ContainsKey(lastLevelName)){
				btn_Unlock.SetActive(true);
				
				UILabel labelCoin = btn_Unlock.transform.Find("Label").GetComponentInChildren<UILabel>();
				UISprite spriteCoin = btn_Unlock.transform.Find("Sprite").GetComponentInChildren<UISprite>();
				labelCoin.text = "[b]"+level.unlockSuperCoinPrice+"[/b]";
				// Centers the price and icon as a pair. With a 40-wide sprite and a 30-wide label,
				// the label sits at x 20 and the sprite at x -15.
				labelCoin.transform.localPosition = new Vector3(spriteCoin.width/2, 3, 0);
				spriteCoin.transform.localPosition = new Vector3(-labelCoin.width/2, 0, 0);
			}else{
				btn_Unlock.SetActive(false);
			}
			btn_Next.SetActive(false);
		}
	}

	/// <summary>
	/// Unlike the card stars, star i lights only when bit i is set, so progress 5 lights the first
	/// and third stars.
	/// </summary>
	void SetConditionStars(int progress){
		if(progress == 0){
			for(int i=0;i<sprite_ConditionStars.Length;i++){
				sprite_ConditionStars[i].spriteName="Star_small_empty";
			}
			return;
		}

		for(int i=0;i<sprite_ConditionStars.Length;i++){
			if((progress & (int)Mathf.Pow(2,i)) == (int)Mathf.Pow(2,i)){
				sprite_ConditionStars[i].spriteName="Star_small_color";
			}else{
				sprite_ConditionStars[i].spriteName="Star_small_empty";
			}
		}
	}

	/// <summary>
	/// Marks stars by the count of set bits, as the cards do, checking as many bits as there are
	/// condition stars: white for the first levelProgress children, grey for the rest, and all grey
	/// at 0.
	/// </summary>
	void SetLevelMarkStars(Transform markStars, int progress){//progress为该关的进度
		markStars.gameObject.SetActive(true);
		if(progress == 0){
			for(int i=0; i<markStars.childCount; i++){
				markStars.GetChild(i).GetComponent<UISprite>().color = Color.grey;
			}
			return;
		}
		
		int levelProgress = 0;
		for(int i=0; i<sprite_ConditionStars.Length; i++){
			if((progress & (int)Mathf.Pow(2,i)) == (int)Mathf.Pow(2,i)){
				levelProgress++;
			}
		}
		
		for(int i=0; i<markStars.childCount; i++){
			if(i < levelProgress){
				markStars.GetChild(i).GetComponent<UISprite>().color = Color.white;
			}else{
				markStars.GetChild(i).GetComponent<UISprite>().color = Color.gray;
			}
		}		
	}

	private void Update(){
		// A touch off the UI while toggle group 1 has an active toggle unchecks that toggle and
		// shrinks levelDescribe, hiding it once the shrink ends.
		if(Input.touchCount > 0){
			if(!InputIsOnUI() && UIToggle.GetActiveToggle(1)){
				if(UIToggle.GetActiveToggle(1).value){
					UIToggle.GetActiveToggle(1).value = false;
				}
				if(levelDescribe.active){
					levelDescribe.transform.DOScale(Vector3.one*0.9f, 0.3f).SetEase(Ease.OutBack).OnComplete(delegate() {
						levelDescribe.SetActive(false);
					});
				}
			}
		}
	}

	private bool InputIsOnUI(){
		// Nothing hovered, or only the UI Root itself, counts as off the UI; any other hovered
		// object counts as on it.
		if (UICamera.hoveredObject == null)
			return false;

		if (UICamera.hoveredObject != null) {
			if(UICamera.hoveredObject.name == "UI Root"){
				return false;
			}else{
				return true;
			}
		}
		else
			return false;
	}
}
