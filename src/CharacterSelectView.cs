/*
 * Drives the character customisation screen, where the player previews, buys, upgrades and selects
 * suits, helmets and foot trails. OnEnter loads the saved suit as a platform model and, unless
 * optimize is set, as a _TV clone parented to a flying preview character that Update slides left.
 * Every helmet is loaded once, parented under each model's head bone and kept inactive except the
 * current one. Three toggles switch between the suit, helmet and trail panels and move the camera,
 * the arrow buttons step the index properties, and the buy and upgrade handlers spend Coins or
 * SuperCoins in PlayerData and then redraw the panel. A beginner guide, driven by two PlayerPrefs
 * flags, raises chosen widgets above fullScreenMask and moves a pointer between anchors, and
 * OnExit destroys every model and removes the toggle callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using QuavaVan;
using UnityEngine;

public class CharacterSelectView : BaseView
{
	/// <summary>
	/// Guide tip texts passed to SetBeginnerTips; tips_01 and tips_02 point at anchor 0, tips_03 at
	/// anchor 2 and tips_04 at anchor 3.
	/// </summary>
	private string tips_01 = "[b][i]Let's GO!";

	private string tips_02 = "[b][i]Let��s try the new tail.";

	private string tips_03 = "[b][i]Click to buy a new tail";

	private string tips_04 = "[b][i]You can buy the equipment here.";

	public UIToggle toggle_Suit;

	public UIToggle toggle_Helmet;

	public UIToggle toggle_HandTrail;

	/// <summary>
	/// Overlay drawn on the trail toggle; during the trail guide its depth is raised with the
	/// toggle so it stays above it.
	/// </summary>
	public UIWidget toggle_HandTrailBrighter;

	public GameObject attribute_Suit;

	public UIButton btn_SuitLeft;

	public UIButton btn_SuitRight;

	public UIButton btn_SuitUpgrade;

	public UIButton btn_SuitPriceCoin;

	public UIButton btn_SuitPriceSuperCoin;

	public UILabel lable_CharacterName;

	public UILabel lable_CharacterLevel;

	/// <summary>
	/// Its width is the full-scale width for all six stat bars in DoWidthAnimation, so each bar's
	/// fraction is measured against this sprite.
	/// </summary>
	public UISprite sprite_SuitLimitedMaxSpeed;

	public UISprite sprite_SuitUpgradeMaxSpeed;

	public UISprite Sprite_SuitCurrentMaxSpeed;

	public UISprite sprite_SuitUpgradeMaxAcceleration;

	public UISprite sprite_SuitCurrentMaxacceleration;

	public UISprite sprite_SuitUpgradeMaxControlAbility;

	public UISprite sprite_SuitCurrentMaxControlAbility;

	public GameObject attribute_Helmet;

	public UIButton btn_HelmetLeft;

	public UIButton btn_HelmetRight;

	public UIButton btn_HelmetPriceCoin;

	public UIButton btn_HelmetPriceSuperCoin;

	public UISprite sprite_HelmetAbility00;

	public UISprite sprite_HelmetAbility01;

	public UISprite sprite_HelmetAbility02;

	public UILabel label_HelmetDescribe00;

	public UILabel label_HelmetDescribe01;

	public UILabel label_HelmetDescribe02;

	public UILabel label_helmetName;

	public GameObject attribute_HandTrail;

	public UIButton btn_HandTrailLeft;

	public UIButton btn_HandTrailRight;

	public UIButton btn_HandtrailPriceCoin;

	public UIButton btn_HandtrailPriceSuperCoin;

	public UISprite sprite_HandTrail;

	/// <summary>
	/// Held as a sprite rather than a button because only its depth is changed, to lift it above
	/// the guide mask.
	/// </summary>
	public UISprite btn_GO;

	public GameObject beginner_handTarget;

	public UILabel beginner_tips;

	/// <summary>
	/// Guide pointer targets: 0 is used with the GO sprite, 1 with the trail right arrow, 2 with
	/// the trail coin price button and 3 with the trail toggle.
	/// </summary>
	public Transform[] beginner_anchors;

	public Transform panel;

	/// <summary>
	/// Index into the suit database; change it through CurSuitIndex so the arrow buttons and the
	/// saved selection stay in step.
	/// </summary>
	private int curSuitIndex;

	private int curHelmetIndex;

	private int curHandTrailIndex;

	/// <summary>
	/// Suit model shown on the platform; it is replaced by PopulateChracters and destroyed in
	/// OnExit.
	/// </summary>
	private GameObject suitModel_Platform;

	/// <summary>
	/// Clone of the platform suit under the flying preview character; it stays null when optimize
	/// is set, and the trail objects hang from its foot bones.
	/// </summary>
	private GameObject suitModel_TV;

	/// <summary>
	/// One instance per helmet database entry, in the same order, all parented to the platform
	/// suit's head; only the entry at curHelmetIndex is active.
	/// </summary>
	private GameObject[] helmetsModel_Platform;

	private GameObject[] helmetsModel_TV;

	private SelectSceneManager m_selectSceneManager;

	private Transform playerModelPoint_Platform;

	private Transform playerModelPoint_TV;

	private Transform m_targetTransform;

	private Transform m_cameraPoint_suit;

	private Transform m_cameraPoint_helmet;

	private Transform m_cameraPoint_handtrail;

	private Camera m_camera;

	/// <summary>
	/// Database lengths cached in OnEnter; the arrow-button state methods compare the indices
	/// against count - 1.
	/// </summary>
	private int suitsCount;

	private int helmetsCount;

	private int handTrailCount;

	private GameObject handTrailLeft;

	private GameObject handTrailRight;

	/// <summary>
	/// Set in OnEnter only when optimize is off; while true, Update moves the preview character
	/// left every frame.
	/// </summary>
	private bool flying;

	/// <summary>
	/// Guard that makes PopulateChracters ignore further arrow clicks until the current suit swap
	/// finishes.
	/// </summary>
	private bool isLoadingSuit;

	/// <summary>
	/// Both guide flags are read from PlayerPrefs in OnEnter, where 0 means the step is not done;
	/// the handlers below test these cached copies.
	/// </summary>
	private int isFirstLevelBeginnerGuidComplete;

	private int isTrailBeginnerGuideComplete;

	private Fading fading;

	/// <summary>
	/// Copied from PlayerData in OnEnter; when true, the _TV clones, helmet clones, trails, flying
	/// preview and idle animations are skipped.
	/// </summary>
	public bool optimize;

	/// <summary>
	/// Leftward speed of the preview character in units per second, scaled by Time.deltaTime in
	/// Update.
	/// </summary>
	private float flyingSpeed = 40f;

	/// <summary>
	/// The setter refreshes the arrow buttons and saves the suit as used only if the player owns
	/// it, so an unowned suit can be previewed without changing the saved choice; the value must be
	/// a valid database index or the lookup throws.
	/// </summary>
	public int CurSuitIndex
	{
		get
		{
			return this.curSuitIndex;
		}
		set
		{
			this.curSuitIndex = value;
			this.SetSuitSelectorBtnState();
			string suitName = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.suitDatabase[this.curSuitIndex].suitName;
			if (MSingleton<PlayerData>.Instance.suitsDictionary.ContainsKey(suitName))
			{
				MSingleton<PlayerData>.Instance.usedSuit = suitName;
				MSingleton<PlayerData>.Instance.Save();
			}
		}
	}

	/// <summary>
	/// Same contract as CurSuitIndex, for helmets: ownership is checked against the helmets list
	/// before usedHelmet is changed and saved.
	/// </summary>
	public int CurHelmetIndex
	{
		get
		{
			return this.curHelmetIndex;
		}
		set
		{
			this.curHelmetIndex = value;
			this.SetHelmetSelectorBtnState();
			string helmetName = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.helmetDatabase[this.curHelmetIndex].helmetName;
			if (MSingleton<PlayerData>.Instance.helmets.Contains(helmetName))
			{
				MSingleton<PlayerData>.Instance.usedHelmet = helmetName;
				MSingleton<PlayerData>.Instance.Save();
			}
		}
	}

	/// <summary>
	/// Same contract as CurSuitIndex, for trails: usedHandTrail changes only when the trail is in
	/// the owned handTrails list.
	/// </summary>
	public int CurHandTrailIndex
	{
		get
		{
			return this.curHandTrailIndex;
		}
		set
		{
			this.curHandTrailIndex = value;
			this.SetHandTrailSelectorBtnState();
			string handTrailName = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.handTrailDatabase[this.curHandTrailIndex].handTrailName;
			if (MSingleton<PlayerData>.Instance.handTrails.Contains(handTrailName))
			{
				MSingleton<PlayerData>.Instance.usedHandTrail = handTrailName;
				MSingleton<PlayerData>.Instance.Save();
			}
		}
	}

	/// <summary>
	/// Builds the whole preview scene from the context's SelectSceneManager and the saved
	/// selections, then wires the toggles and picks the guide step to show.
	/// </summary>
	public override void OnEnter(BaseContext context)
	{
		base.OnEnter(context);
		CharacterSelectContext characterSelectContext = (CharacterSelectContext)context;
		// The special-sale window is pushed only when the context asks for it and at least one of
		// the two sales has not been bought yet.
		if (characterSelectContext.showSale && (!MSingleton<PlayerData>.Instance.purchaseFistSell || !MSingleton<PlayerData>.Instance.purchaseSecondSell))
		{
			MSingleton<ContextManager>.Instance.Push(new SpecialSellContext());
		}
		Platform.HideFeatureView();
		this.fading = characterSelectContext.selectSceneManager.fading;
		this.flying = false;
		this.optimize = MSingleton<PlayerData>.Instance.optimize;
		base.gameObject.SetActive(true);
		// The panel starts at 0.9 scale and eases back to 1 over 0.3 s; OnBackBtnClick runs the
		// opposite tween.
		this.panel.localScale = Vector3.one * 0.9f;
		this.panel.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
		this.m_selectSceneManager = characterSelectContext.selectSceneManager;
		if (!this.optimize)
		{
			this.m_selectSceneManager.characterSelectEnv.SetActive(true);
		}
		// Resetting the preview to x = -1100 on every entry restarts its leftward flight from the
		// same spot.
		this.m_selectSceneManager.previewFlyingCharacter.transform.position = new Vector3(-1100f, 0f, 0f);
		this.m_cameraPoint_suit = this.m_selectSceneManager.cameraPoint_Suit;
		this.m_cameraPoint_helmet = this.m_selectSceneManager.cameraPoint_Helmet;
		this.m_cameraPoint_handtrail = this.m_selectSceneManager.cameraPoint_HandTrail;
		this.m_camera = Camera.main;
		this.suitsCount = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.suitDatabase.Length;
		this.helmetsCount = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.helmetDatabase.Length;
		this.handTrailCount = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.handTrailDatabase.Length;
		this.playerModelPoint_Platform = this.m_selectSceneManager.playerModelPoint_Platform;
		this.playerModelPoint_TV = this.m_selectSceneManager.playerModelPoint_TV;
		// Assigning the property rather than the field also refreshes the suit arrows; the model
		// itself is then loaded from PlayerSelectedInfo.SelectedSuit, not from this index.
		this.CurSuitIndex = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.GetSuitIndex(MSingleton<PlayerData>.Instance.usedSuit);
		Suit selectedSuit = MSingleton<PlayerSelectedInfo>.Instance.SelectedSuit;
		this.suitModel_Platform = this.LoadSuit(selectedSuit);
		this.suitModel_Platform.transform.position = this.playerModelPoint_Platform.position;
		this.suitModel_Platform.transform.rotation = this.playerModelPoint_Platform.rotation;
		if (!this.optimize)
		{
			// The clone is made from the already textured, ragdoll-free platform model, before any
			// helmets are parented, so it carries no helmets; its game controller is disabled and
			// it plays AdditiveFlying instead of an idle clip.
			this.suitModel_TV = (UnityEngine.Object.Instantiate(this.suitModel_Platform) as GameObject);
			this.suitModel_TV.GetComponent<RoleAnim_GameController>().enabled = false;
			this.suitModel_TV.GetComponent<Animation>().Play("AdditiveFlying");
			this.suitModel_TV.transform.position = this.playerModelPoint_TV.position;
			this.suitModel_TV.transform.rotation = this.playerModelPoint_TV.rotation;
			this.suitModel_TV.transform.parent = this.m_selectSceneManager.previewFlyingCharacter.transform;
		}
		// Ability popups start hidden because OnHelmetAbilityPress decides between opening and
		// closing by their active state.
		this.label_HelmetDescribe00.parent.gameObject.SetActive(false);
		this.label_HelmetDescribe01.parent.gameObject.SetActive(false);
		this.label_HelmetDescribe02.parent.gameObject.SetActive(false);
		// Helmets are created inactive and attached to the head bone; the TV set is cloned from
		// them and then re-parented under the _TV suit.
		this.helmetsModel_Platform = this.LoadAllHelmets();
		this.SetHelmetsArrayParent(this.helmetsModel_Platform, this.suitModel_Platform);
		if (!this.optimize)
		{
			this.helmetsModel_TV = new GameObject[this.helmetsCount];
			for (int i = 0; i < this.helmetsModel_Platform.Length; i++)
			{
				this.helmetsModel_TV[i] = (UnityEngine.Object.Instantiate(this.helmetsModel_Platform[i]) as GameObject);
				this.helmetsModel_TV[i].SetActive(false);
			}
			this.SetHelmetsArrayParent(this.helmetsModel_TV, this.suitModel_TV);
		}
		string usedHelmet = MSingleton<PlayerData>.Instance.usedHelmet;
		// The index must be set before the next line, which activates only that helmet in each
		// set.
		this.CurHelmetIndex = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.GetHelmetIndex(usedHelmet);
		this.helmetsModel_Platform[this.CurHelmetIndex].SetActive(true);
		if (!this.optimize)
		{
			this.helmetsModel_TV[this.CurHelmetIndex].SetActive(true);
		}
		this.CurHandTrailIndex = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.GetHandTrailIndex(MSingleton<PlayerData>.Instance.usedHandTrail);
		if (!this.optimize)
		{
			// Trails are built only when the _TV clone exists, because GenerateNewHandTrail
			// attaches them to its foot bones.
			HandTrail selectedHandTrail = MSingleton<PlayerSelectedInfo>.Instance.SelectedHandTrail;
			this.GenerateNewHandTrail(selectedHandTrail);
			this.flying = true;
		}
		// One handler serves all three ability icons; it tells them apart by their GameObject
		// names "0", "1" and "2".
		UIEventListener.Get(this.sprite_HelmetAbility00.gameObject).onPress = new UIEventListener.BoolDelegate(this.OnHelmetAbilityPress);
		UIEventListener.Get(this.sprite_HelmetAbility01.gameObject).onPress = new UIEventListener.BoolDelegate(this.OnHelmetAbilityPress);
		UIEventListener.Get(this.sprite_HelmetAbility02.gameObject).onPress = new UIEventListener.BoolDelegate(this.OnHelmetAbilityPress);
		// The suit panel is the one selected on entry.
		this.toggle_Suit.value = true;
		this.toggle_Helmet.value = false;
		this.toggle_HandTrail.value = false;
		// With playSound, each toggle handler is run once by hand so panel visibility and camera
		// match the toggle values, and only then are they subscribed; without it, no onChange
		// callbacks are added.
		if (characterSelectContext.playSound)
		{
			this.SuitToggle();
			this.HelmetToggle();
			this.HandTrailToggle();
			EventDelegate.Add(this.toggle_Suit.onChange, new EventDelegate.Callback(this.SuitToggle));
			EventDelegate.Add(this.toggle_Helmet.onChange, new EventDelegate.Callback(this.HelmetToggle));
			EventDelegate.Add(this.toggle_HandTrail.onChange, new EventDelegate.Callback(this.HandTrailToggle));
		}
		// Three cases: the first-level guide points at GO; otherwise an unfinished trail guide
		// lifts the trail toggle and its overlay above the mask (depths +1 to +4) and points at
		// anchor 3; otherwise all guide visuals are hidden.
		this.isFirstLevelBeginnerGuidComplete = PlayerPrefs.GetInt("isFirstLevelBeginnerGuidComplete", 0);
		this.isTrailBeginnerGuideComplete = PlayerPrefs.GetInt("isTrailBeginnerGuideComplete", 0);
		if (this.isFirstLevelBeginnerGuidComplete == 0)
		{
			// Putting the GO sprite one above the mask lets it draw over the dimmed screen while
			// the first tip is shown.
			this.btn_GO.depth = this.fullScreenMask.depth + 1;
			this.SetBeginnerTips(this.tips_01, 0);
			if (characterSelectContext.playSound)
			{
				MSingleton<FlurryAnalysis>.Instance.TutorialShowEvent("04");
			}
		}
		else if (this.isTrailBeginnerGuideComplete == 0)
		{
			if (characterSelectContext.playSound)
			{
				MSingleton<FlurryAnalysis>.Instance.TutorialShowEvent("11");
			}
			this.toggle_HandTrail.GetComponent<UIWidget>().depth = this.fullScreenMask.depth + 1;
			this.toggle_HandTrail.transform.GetChild(0).GetComponent<UIWidget>().depth = this.fullScreenMask.depth + 2;
			this.toggle_HandTrail.transform.GetChild(1).GetComponent<UIWidget>().depth = this.fullScreenMask.depth + 2;
			this.toggle_HandTrailBrighter.GetComponent<UIWidget>().depth = this.fullScreenMask.depth + 3;
			this.toggle_HandTrailBrighter.transform.GetChild(0).GetComponent<UIWidget>().depth = this.fullScreenMask.depth + 4;
			this.toggle_HandTrailBrighter.transform.GetChild(1).GetComponent<UIWidget>().depth = this.fullScreenMask.depth + 4;
			this.SetBeginnerTips(this.tips_04, 3);
		}
		else
		{
			this.beginner_handTarget.SetActive(false);
			this.fullScreenMask.gameObject.SetActive(false);
			this.beginner_tips.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The cloth loop started by HandTrailToggle is stopped so it does not keep playing under
	/// another screen.
	/// </summary>
	public override void OnPause(BaseContext context)
	{
		base.OnPause(context);
		AudioManager.Instance.StopClothLoop();
	}

	/// <summary>
	/// Tears down everything OnEnter built; the arrays are nulled so the next OnEnter loads fresh
	/// helmets.
	/// </summary>
	public override void OnExit(BaseContext context)
	{
		base.OnExit(context);
		AudioManager.Instance.StopClothLoop();
		// The trail objects are children of the _TV suit, so destroying it also removes them.
		UnityEngine.Object.Destroy(this.suitModel_Platform);
		if (!this.optimize)
		{
			UnityEngine.Object.Destroy(this.suitModel_TV);
		}
		this.m_selectSceneManager.characterSelectEnv.SetActive(false);
		// Helmets sit under the suit's head bone but are also destroyed one by one; the null and
		// length checks cover an exit before the arrays were filled.
		if (this.helmetsModel_Platform != null && this.helmetsModel_Platform.Length > 0)
		{
			for (int i = 0; i < this.helmetsModel_Platform.Length; i++)
			{
				UnityEngine.Object.Destroy(this.helmetsModel_Platform[i]);
			}
		}
		this.helmetsModel_Platform = null;
		if (!this.optimize)
		{
			if (this.helmetsModel_TV != null && this.helmetsModel_TV.Length > 0)
			{
				for (int j = 0; j < this.helmetsModel_TV.Length; j++)
				{
					UnityEngine.Object.Destroy(this.helmetsModel_TV[j]);
				}
			}
			this.helmetsModel_TV = null;
		}
		// These undo the subscriptions that OnEnter adds when playSound is set.
		EventDelegate.Remove(this.toggle_Suit.onChange, new EventDelegate.Callback(this.SuitToggle));
		EventDelegate.Remove(this.toggle_Helmet.onChange, new EventDelegate.Callback(this.HelmetToggle));
		EventDelegate.Remove(this.toggle_HandTrail.onChange, new EventDelegate.Callback(this.HandTrailToggle));
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// A one-finger drag outside the UI spins the platform model about this view's up axis by
	/// -deltaX * deltaTime; for example, a 20-pixel drag at 0.016 s gives -0.32.
	/// </summary>
	private void Update()
	{
		if (Input.touchCount > 0 && !this.InputIsOnUI())
		{
			Touch touch = Input.GetTouch(0);
			this.suitModel_Platform.transform.RotateAroundLocal(base.transform.up, -touch.deltaPosition.x * Time.deltaTime);
		}
		// At 40 units per second and 60 fps, the preview moves about 0.67 units left each frame.
		if (this.flying)
		{
			this.m_selectSceneManager.previewFlyingCharacter.transform.Translate(new Vector3(-this.flyingSpeed * Time.deltaTime, 0f, 0f));
		}
	}

	/// <summary>
	/// Returns true only when a hovered UI object exists and is not the one named "UI Root", so
	/// touches over the bare root still rotate the model.
	/// </summary>
	private bool InputIsOnUI()
	{
		if (UICamera.hoveredObject == null)
		{
			return false;
		}
		if (UICamera.hoveredObject != null)
		{
			if (UICamera.hoveredObject.name == "UI Root")
			{
				return false;
			}
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// The first-level guide only logs its completion here, while an unfinished trail guide writes
	/// its PlayerPrefs flag; the data is saved before the scene fade starts.
	/// </summary>
	public void OnGOBtnClick()
	{
		if (PlayerPrefs.GetInt("isFirstLevelBeginnerGuidComplete", 0) == 0)
		{
			MSingleton<FlurryAnalysis>.Instance.TutorialCompleteEvent("04");
		}
		else if (PlayerPrefs.GetInt("isTrailBeginnerGuideComplete", 0) == 0)
		{
			PlayerPrefs.SetInt("isTrailBeginnerGuideComplete", 1);
			MSingleton<FlurryAnalysis>.Instance.TutorialCompleteEvent("14");
		}
		AudioManager.Instance.PlayBtnClikAndEnter();
		MSingleton<PlayerData>.Instance.Save();
		base.StartCoroutine(this.GOBtnClick());
	}

	/// <summary>
	/// BeginFade(1) returns how long the fade takes, and the scene switch waits that long; a
	/// terrain name outside the three cases changes no scene.
	/// </summary>
	private IEnumerator GOBtnClick()
	{
		this.fading.fadeSpeed = 0.8f;
		float fadeDuration = this.fading.BeginFade(1);
		yield return new WaitForSeconds(fadeDuration);
		switch (MSingleton<PlayerSelectedInfo>.Instance.SelectedTerrain.terrainName)
		{
		case "Volcano":
			MSingleton<SceneSwitcher>.Instance.ChangeScene(SceneEnum.Game_Volcano);
			break;
		case "SnowMountain":
			MSingleton<SceneSwitcher>.Instance.ChangeScene(SceneEnum.Game_SnowMountain);
			break;
		case "GreenMountain":
			MSingleton<SceneSwitcher>.Instance.ChangeScene(SceneEnum.Game_GreenMountain);
			break;
		}
	}

	/// <summary>
	/// The shrink tween is started and the context is popped at once; the level-select context gets
	/// a SelectSceneManager found by object name rather than the cached field.
	/// </summary>
	public void OnBackBtnClick()
	{
		AudioManager.Instance.PlayBtnClick();
		this.panel.DOScale(Vector3.one * 0.9f, 0.22f).SetEase(Ease.InBack);
		MSingleton<ContextManager>.Instance.Pop();
		MSingleton<ContextManager>.Instance.Push(new LevelSelectContex(GameObject.Find("SelectSceneManager").GetComponent<SelectSceneManager>()));
	}

	/// <summary>
	/// Runs on every change of the suit toggle, on or off; the click sound plays only while a touch
	/// or mouse press is present, so the call from OnEnter is normally silent.
	/// </summary>
	public void SuitToggle()
	{
		bool value = this.toggle_Suit.value;
		AudioManager.Instance.StopClothLoop();
		this.attribute_Suit.SetActive(value);
		if (value)
		{
			if (Input.touchCount != 0 || Input.GetMouseButtonDown(0))
			{
				AudioManager.Instance.PlayBtnClick();
			}
			this.m_camera.transform.DOMove(this.m_cameraPoint_suit.position, 0.3f, false).SetEase(Ease.OutQuad);
			Suit suit = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.suitDatabase[this.CurSuitIndex];
			this.DisplaySuitAttribute(suit);
		}
	}

	/// <summary>
	/// Unlike SuitToggle, the click sound plays whenever this toggle turns on, with no input check.
	/// </summary>
	public void HelmetToggle()
	{
		bool value = this.toggle_Helmet.value;
		AudioManager.Instance.StopClothLoop();
		this.attribute_Helmet.SetActive(value);
		if (value)
		{
			AudioManager.Instance.PlayBtnClick();
			this.m_camera.transform.DOMove(this.m_cameraPoint_helmet.position, 0.3f, false).SetEase(Ease.OutQuad);
			Helmet helmet = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.helmetDatabase[this.CurHelmetIndex];
			this.DisplayHelmetAttribute(helmet);
		}
	}

	/// <summary>
	/// Turning the trail panel on starts the cloth loop, which the other toggles, OnPause and
	/// OnExit stop.
	/// </summary>
	public void HandTrailToggle()
	{
		bool value = this.toggle_HandTrail.value;
		this.attribute_HandTrail.gameObject.SetActive(value);
		if (value)
		{
			AudioManager.Instance.PlayClothLoop();
			AudioManager.Instance.PlayBtnClick();
			HandTrail handTrail = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.handTrailDatabase[this.CurHandTrailIndex];
			this.m_camera.transform.DOMove(this.m_cameraPoint_handtrail.position, 0.3f, false).SetEase(Ease.OutQuad);
			this.DisplayHandTrailAttribute(handTrail, false);
			// Trail guide step after the toggle is tapped: the toggle drops back to the panel's
			// depth, the right arrow is lifted above the mask and the pointer moves to anchor 1.
			if (this.isFirstLevelBeginnerGuidComplete != 0 && this.isTrailBeginnerGuideComplete == 0)
			{
				MSingleton<FlurryAnalysis>.Instance.TutorialCompleteEvent("11");
				MSingleton<FlurryAnalysis>.Instance.TutorialShowEvent("12");
				this.beginner_tips.gameObject.SetActive(false);
				int depth = this.attribute_HandTrail.GetComponent<UIWidget>().depth;
				this.toggle_HandTrail.GetComponent<UIWidget>().depth = depth;
				this.toggle_HandTrail.transform.GetChild(0).GetComponent<UIWidget>().depth = depth + 1;
				this.toggle_HandTrail.transform.GetChild(1).GetComponent<UIWidget>().depth = depth + 1;
				this.toggle_HandTrailBrighter.GetComponent<UIWidget>().depth = depth + 2;
				this.toggle_HandTrailBrighter.transform.GetChild(0).GetComponent<UIWidget>().depth = depth + 3;
				this.toggle_HandTrailBrighter.transform.GetChild(1).GetComponent<UIWidget>().depth = depth + 3;
				this.btn_HandTrailRight.GetComponent<UIWidget>().depth = this.fullScreenMask.depth + 1;
				this.beginner_handTarget.transform.DOLocalMove(this.beginner_anchors[1].localPosition, 0.5f, false);
			}
		}
	}

	/// <summary>
	/// Each arrow handler plays a click, shakes its button for 0.2 s and steps the index by one in
	/// its direction.
	/// </summary>
	public void OnSuitLeftBtnClick()
	{
		AudioManager.Instance.PlayBtnClick();
		this.btn_SuitLeft.transform.DOShakeScale(0.2f, 0.3f, 10, 90f, true);
		this.ChangeCharacter(-1);
	}

	public void OnSuitRightBtnClick()
	{
		AudioManager.Instance.PlayBtnClick();
		this.btn_SuitRight.transform.DOShakeScale(0.2f, 0.3f, 10, 90f, true);
		this.ChangeCharacter(1);
	}

	public void OnHelmetLeftBtnClick()
	{
		AudioManager.Instance.PlayBtnClick();
		this.ChangeHelmet(-1);
		this.btn_HelmetLeft.transform.DOShakeScale(0.2f, 0.3f, 10, 90f, true);
	}

	public void OnHelmetRightBtnClick()
	{
		AudioManager.Instance.PlayBtnClick();
		this.btn_HelmetRight.transform.DOShakeScale(0.2f, 0.3f, 10, 90f, true);
		this.ChangeHelmet(1);
	}

	public void OnHandTrailLeftBtnClick()
	{
		AudioManager.Instance.PlayBtnClick();
		this.btn_HandTrailLeft.transform.DOShakeScale(0.2f, 0.3f, 10, 90f, true);
		this.ChangeHandTrail(-1);
	}

	public void OnHandTrailRightBtnClick()
	{
		AudioManager.Instance.PlayBtnClick();
		this.btn_HandTrailRight.transform.DOShakeScale(0.2f, 0.3f, 10, 90f, true);
		this.ChangeHandTrail(1);
		// Trail guide step after the right arrow is pressed: the arrow returns under the mask, the
		// coin price button and its two children are lifted, and tip 3 points at anchor 2.
		if (this.isTrailBeginnerGuideComplete == 0)
		{
			MSingleton<FlurryAnalysis>.Instance.TutorialCompleteEvent("12");
			MSingleton<FlurryAnalysis>.Instance.TutorialShowEvent("13");
			this.btn_HandTrailRight.GetComponent<UIWidget>().depth = this.attribute_HandTrail.GetComponent<UIWidget>().depth + 1;
			this.btn_HandtrailPriceCoin.GetComponent<UIWidget>().depth = this.fullScreenMask.depth + 1;
			this.btn_HandtrailPriceCoin.transform.GetChild(0).GetComponent<UIWidget>().depth = this.fullScreenMask.depth + 2;
			this.btn_HandtrailPriceCoin.transform.GetChild(1).GetComponent<UIWidget>().depth = this.fullScreenMask.depth + 2;
			this.SetBeginnerTips(this.tips_03, 2);
		}
	}

	/// <summary>
	/// The swap runs as a coroutine because it waits a frame; clicks made during a swap are dropped
	/// by isLoadingSuit.
	/// </summary>
	private void ChangeCharacter(int dir)
	{
		base.StartCoroutine(this.PopulateChracters(dir));
	}

	/// <summary>
	/// When the clamped index equals the current one, for example 0 with dir -1, nothing happens;
	/// the arrows hidden at each end keep the steps inside the database.
	/// </summary>
	private void ChangeHandTrail(int dir)
	{
		int newIndex = Mathf.Clamp(this.CurHandTrailIndex + dir, 0, this.handTrailCount);
		if (this.CurHandTrailIndex != newIndex)
		{
			this.CurHandTrailIndex = newIndex;
			HandTrail handTrail = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.handTrailDatabase[this.CurHandTrailIndex];
			this.DisplayHandTrailAttribute(handTrail, true);
		}
	}

	/// <summary>
	/// The old helmet is hidden before the index moves and the new one shown after, in both sets,
	/// so one helmet per model is visible.
	/// </summary>
	private void ChangeHelmet(int dir)
	{
		int newIndex = Mathf.Clamp(this.CurHelmetIndex + dir, 0, this.helmetsCount);
		if (this.CurHelmetIndex != newIndex)
		{
			this.helmetsModel_Platform[this.CurHelmetIndex].SetActive(false);
			if (!this.optimize)
			{
				this.helmetsModel_TV[this.CurHelmetIndex].SetActive(false);
			}
			this.CurHelmetIndex = newIndex;
			this.helmetsModel_Platform[this.CurHelmetIndex].SetActive(true);
			if (!this.optimize)
			{
				this.helmetsModel_TV[this.CurHelmetIndex].SetActive(true);
			}
			Helmet helmet = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.helmetDatabase[this.CurHelmetIndex];
			this.DisplayHelmetAttribute(helmet);
		}
	}

	/// <summary>
	/// Swaps the displayed suit: the index is moved first, then new models are built and the old
	/// ones destroyed; a null database entry is retried once per second.
	/// </summary>
	private IEnumerator PopulateChracters(int dir)
	{
		if (!this.isLoadingSuit)
		{
			this.isLoadingSuit = true;
			this.CurSuitIndex = Mathf.Clamp(this.CurSuitIndex + dir, 0, this.suitsCount);
			GameObject newSuit_Platform = null;
			GameObject newSuit_TV = null;
			while (newSuit_Platform == null)
			{
				// For example, an index of 2 with dir +1 loads entry 3, and the setter has already
				// saved it if it is owned.
				Suit suit = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.suitDatabase[this.CurSuitIndex];
				if (suit != null)
				{
					newSuit_Platform = this.LoadSuit(suit);
					newSuit_Platform.transform.position = this.playerModelPoint_Platform.position;
					newSuit_Platform.transform.rotation = this.playerModelPoint_Platform.rotation;
					if (!this.optimize)
					{
						// The clone is made before the helmets move onto the new platform model,
						// so it does not duplicate them.
						newSuit_TV = (UnityEngine.Object.Instantiate(newSuit_Platform) as GameObject);
						newSuit_TV.transform.position = this.playerModelPoint_TV.position;
						newSuit_TV.transform.rotation = this.playerModelPoint_TV.rotation;
						newSuit_TV.transform.parent = this.m_selectSceneManager.previewFlyingCharacter.transform;
					}
					// Helmets must be moved onto the new head before the old suit is destroyed,
					// because as its children they would be destroyed with it.
					if (this.helmetsModel_Platform != null && this.helmetsModel_Platform.Length > 0)
					{
						this.SetHelmetsArrayParent(this.helmetsModel_Platform, newSuit_Platform);
					}
					if (!this.optimize)
					{
						if (this.helmetsModel_TV != null && this.helmetsModel_TV.Length > 0)
						{
							this.SetHelmetsArrayParent(this.helmetsModel_TV, newSuit_TV);
						}
					}
					if (this.suitModel_Platform != null)
					{
						UnityEngine.Object.DestroyImmediate(this.suitModel_Platform);
					}
					if (!this.optimize)
					{
						if (this.suitModel_TV != null)
						{
							UnityEngine.Object.DestroyImmediate(this.suitModel_TV);
						}
					}
					this.suitModel_Platform = newSuit_Platform;
					if (!this.optimize)
					{
						this.suitModel_TV = newSuit_TV;
					}
					// The old trails died with the old _TV suit, so the current trail is rebuilt
					// on the new one.
					HandTrail handtrail = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.handTrailDatabase[this.CurHandTrailIndex];
					if (!this.optimize)
					{
						this.GenerateNewHandTrail(handtrail);
						this.suitModel_TV.GetComponent<RoleAnim_GameController>().enabled = false;
						this.suitModel_TV.GetComponent<Animation>().Play("AdditiveFlying");
					}
					// After one frame the models are snapped back to their spawn points before the
					// suit panel is redrawn.
					yield return new WaitForEndOfFrame();
					this.suitModel_Platform.transform.position = this.playerModelPoint_Platform.position;
					if (!this.optimize)
					{
						this.suitModel_TV.transform.position = this.playerModelPoint_TV.position;
					}
					this.DisplaySuitAttribute(suit);
				}
				else
				{
					yield return new WaitForSeconds(1f);
				}
			}
			this.isLoadingSuit = false;
		}
		yield break;
	}

	/// <summary>
	/// Hides the right arrow at the last index and the left arrow at 0; with five suits, index 4
	/// hides only the right one, and with a single suit both are hidden.
	/// </summary>
	private void SetSuitSelectorBtnState()
	{
		if (this.CurSuitIndex == this.suitsCount - 1)
		{
			this.btn_SuitRight.gameObject.SetActive(false);
		}
		else
		{
			this.btn_SuitRight.gameObject.SetActive(true);
		}
		if (this.CurSuitIndex == 0)
		{
			this.btn_SuitLeft.gameObject.SetActive(false);
		}
		else
		{
			this.btn_SuitLeft.gameObject.SetActive(true);
		}
	}

	private void SetHelmetSelectorBtnState()
	{
		if (this.CurHelmetIndex == this.helmetsCount - 1)
		{
			this.btn_HelmetRight.gameObject.SetActive(false);
		}
		else
		{
			this.btn_HelmetRight.gameObject.SetActive(true);
		}
		if (this.CurHelmetIndex == 0)
		{
			this.btn_HelmetLeft.gameObject.SetActive(false);
		}
		else
		{
			this.btn_HelmetLeft.gameObject.SetActive(true);
		}
	}

	private void SetHandTrailSelectorBtnState()
	{
		if (this.CurHandTrailIndex == this.handTrailCount - 1)
		{
			this.btn_HandTrailRight.gameObject.SetActive(false);
		}
		else
		{
			this.btn_HandTrailRight.gameObject.SetActive(true);
		}
		if (this.CurHandTrailIndex == 0)
		{
			this.btn_HandTrailLeft.gameObject.SetActive(false);
		}
		else
		{
			this.btn_HandTrailLeft.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Instantiates the prefab at the suit's Resources path, sets _MainTex on the first material of
	/// the first skinned mesh found, freezes the ragdoll and starts an idle; the caller sets the
	/// position.
	/// </summary>
	private GameObject LoadSuit(Suit suit)
	{
		GameObject suitModel = UnityEngine.Object.Instantiate(Resources.Load(suit.playerModelMeshLoadPath)) as GameObject;
		Texture mainTexture = Resources.Load(suit.suitTextureLoadPath, typeof(Texture)) as Texture;
		suitModel.GetComponentInChildren<SkinnedMeshRenderer>().materials[0].SetTexture("_MainTex", mainTexture);
		this.DeactiveRagdoll(suitModel.transform);
		this.PlayIdleAnimationRandom(suitModel);
		return suitModel;
	}

	/// <summary>
	/// Random.Range with ints excludes the upper bound, so the clip is Idle_01, Idle_02 or Idle_03;
	/// a missing clip is skipped, and with optimize the Animation component is simply disabled.
	/// </summary>
	private void PlayIdleAnimationRandom(GameObject target)
	{
		target.GetComponent<RoleAnim_GameController>().enabled = false;
		if (this.optimize)
		{
			target.GetComponent<Animation>().enabled = false;
		}
		else
		{
			string clipName = "Idle_" + UnityEngine.Random.Range(1, 4).ToString("00");
			AnimationClip clip = target.GetComponent<Animation>().GetClip(clipName);
			if (clip != null)
			{
				target.GetComponent<Animation>().Play(clipName);
			}
		}
	}

	/// <summary>
	/// The texture goes onto the child named "Helmet"; the instance is returned active at the root.
	/// </summary>
	private GameObject LoadHelmet(Helmet helmet)
	{
		GameObject original = Resources.Load(helmet.helmetModelMeshLoadPath) as GameObject;
		GameObject helmetModel = UnityEngine.Object.Instantiate(original) as GameObject;
		Texture mainTexture = Resources.Load(helmet.helmetTextureLoadPath, typeof(Texture)) as Texture;
		helmetModel.transform.Find("Helmet").renderer.materials[0].SetTexture("_MainTex", mainTexture);
		return helmetModel;
	}

	/// <summary>
	/// Builds one inactive helmet per database entry, so array index equals database index.
	/// </summary>
	private GameObject[] LoadAllHelmets()
	{
		GameObject[] helmets = new GameObject[this.helmetsCount];
		for (int i = 0; i < helmets.Length; i++)
		{
			helmets[i] = this.LoadHelmet(MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.helmetDatabase[i]);
			helmets[i].SetActive(false);
		}
		return helmets;
	}

	/// <summary>
	/// Rigidbodies under the first child, inactive ones included, become kinematic and their
	/// colliders are disabled, so the Animation component drives the bones instead of physics.
	/// </summary>
	private void DeactiveRagdoll(Transform t)
	{
		Rigidbody[] rigidbodies = t.GetChild(0).GetComponentsInChildren<Rigidbody>(true);
		for (int i = 0; i < rigidbodies.Length; i++)
		{
			rigidbodies[i].isKinematic = true;
		}
		Collider[] colliders = t.GetChild(0).GetComponentsInChildren<Collider>(true);
		for (int j = 0; j < colliders.Length; j++)
		{
			colliders[j].enabled = false;
		}
		t.GetComponent<Animation>().enabled = true;
	}

	/// <summary>
	/// A zero local position and rotation seat the helmet exactly on the holder bone.
	/// </summary>
	private void SetHelmetParent(GameObject helmet, Transform helmetHolder)
	{
		helmet.transform.parent = helmetHolder;
		helmet.transform.localPosition = Vector3.zero;
		helmet.transform.localRotation = Quaternion.identity;
	}

	/// <summary>
	/// The holder is found by a fixed bone path in the suit prefab; every helmet in the array goes
	/// onto that one holder.
	/// </summary>
	private void SetHelmetsArrayParent(GameObject[] helmetsArray, GameObject parent)
	{
		Transform helmetHolder = parent.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 Head/HelmetHolder");
		for (int i = 0; i < helmetsArray.Length; i++)
		{
			this.SetHelmetParent(helmetsArray[i], helmetHolder);
		}
	}

	/// <summary>
	/// Draws the name, level, price or upgrade button, and six stat bars for the suit; unowned
	/// suits are shown at level 0.
	/// </summary>
	private void DisplaySuitAttribute(Suit suit)
	{
		this.SetSuitSelectorBtnState();
		this.lable_CharacterName.text = "[b][i]" + suit.playerName.ToString();
		bool owned = MSingleton<PlayerData>.Instance.suitsDictionary.ContainsKey(suit.suitName);
		int level = (!owned) ? 0 : MSingleton<PlayerData>.Instance.suitsDictionary[suit.suitName];
		// For example, a stored level of 2 shows "LV.3/5".
		this.lable_CharacterLevel.text = "LV." + (level + 1) + "/5";
		// The last attribute entry gives the maximum bars, and the entry at the current level
		// gives the current bars.
		SuitAttributes maxAttributes = suit.suitAttributes[suit.suitAttributes.Length - 1];
		SuitAttributes currentAttributes = suit.suitAttributes[level];
		if (owned)
		{
			this.btn_SuitPriceCoin.gameObject.SetActive(false);
			this.btn_SuitPriceSuperCoin.gameObject.SetActive(false);
			// At the last level the upgrade button is hidden; otherwise it shows the current
			// level's upgradeCoinCost.
			if (level == suit.suitAttributes.Length - 1)
			{
				this.btn_SuitUpgrade.gameObject.SetActive(false);
			}
			else
			{
				this.btn_SuitUpgrade.gameObject.SetActive(true);
				UILabel upgradePriceLabel = this.btn_SuitUpgrade.transform.Find("Label_Price").GetComponentInChildren<UILabel>();
				upgradePriceLabel.text = "[b] " + currentAttributes.upgradeCoinCost;
			}
		}
		else
		{
			this.btn_SuitUpgrade.gameObject.SetActive(false);
			this.btn_SuitPriceCoin.gameObject.SetActive(true);
			UILabel coinPriceLabel = this.btn_SuitPriceCoin.transform.Find("CoinPrice").GetComponentInChildren<UILabel>();
			UISprite coinIcon = this.btn_SuitPriceCoin.transform.Find("Sprite").GetComponentInChildren<UISprite>();
			coinPriceLabel.text = "[b]" + suit.coinPrice.ToString();
			// Centres icon and price together: with a 40-wide icon and a 60-wide label, the label
			// sits at x = 20 and the icon at x = -30, both using integer halves.
			coinPriceLabel.transform.localPosition = new Vector3(coinIcon.width / 2, 3f, 0f);
			coinIcon.transform.localPosition = new Vector3(-coinPriceLabel.width / 2, 3f, 0f);
			this.btn_SuitPriceSuperCoin.gameObject.SetActive(true);
			UILabel diamondPriceLabel = this.btn_SuitPriceSuperCoin.transform.Find("DollarPrice").GetComponentInChildren<UILabel>();
			UISprite diamondIcon = this.btn_SuitPriceSuperCoin.transform.Find("Sprite").GetComponentInChildren<UISprite>();
			diamondPriceLabel.text = "[b]" + suit.superCoinPrice.ToString();
			diamondPriceLabel.transform.localPosition = new Vector3(diamondIcon.width / 2, 3f, 0f);
			diamondIcon.transform.localPosition = new Vector3(-diamondPriceLabel.width / 2, 2f, 0f);
		}
		// Each bar's fraction is the stat divided by its limit constant; the value is passed on to
		// DoWidthAnimation.
		this.DoWidthAnimation(this.sprite_SuitUpgradeMaxSpeed, maxAttributes.maxNormalPower / Consts.SpeedLimitedValue);
		this.DoWidthAnimation(this.Sprite_SuitCurrentMaxSpeed, currentAttributes.maxNormalPower / Consts.SpeedLimitedValue);
		this.DoWidthAnimation(this.sprite_SuitUpgradeMaxAcceleration, maxAttributes.maxDivingPower / Consts.AccelerationLimitedValue);
		this.DoWidthAnimation(this.sprite_SuitCurrentMaxacceleration, currentAttributes.maxDivingPower / Consts.AccelerationLimitedValue);
		this.DoWidthAnimation(this.sprite_SuitUpgradeMaxControlAbility, maxAttributes.yawEffect / Consts.ControllerAbilityLimitedValue);
		this.DoWidthAnimation(this.sprite_SuitCurrentMaxControlAbility, currentAttributes.yawEffect / Consts.ControllerAbilityLimitedValue);
	}

	/// <summary>
	/// Press opens a popup by scaling it up from 0 over 0.1 s; release scales it down over 0.3 s
	/// and then deactivates it, and the active checks stop repeated presses from restarting the
	/// tween.
	/// </summary>
	public void OnHelmetAbilityPress(GameObject ability, bool isPressed)
	{
		switch (ability.name)
		{
		case "0":
			if (isPressed && !this.label_HelmetDescribe00.parent.gameObject.active)
			{
				Helmet helmet = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.helmetDatabase[this.CurHelmetIndex];
				// Icon "0" is the single-ability layout, so it reads ability 0; a literal
				// backslash-n in the text becomes a real line break.
				this.label_HelmetDescribe00.text = helmet.helmetAbilities[0].describe.Replace("\\n", "\n");
				this.label_HelmetDescribe00.transform.parent.localScale = Vector3.zero;
				this.label_HelmetDescribe00.parent.gameObject.SetActive(true);
				this.label_HelmetDescribe00.transform.parent.DOScale(Vector3.one, 0.1f);
			}
			else if (!isPressed && this.label_HelmetDescribe00.parent.gameObject.active)
			{
				this.label_HelmetDescribe00.transform.parent.DOScale(0f, 0.3f).OnComplete(delegate
				{
					this.label_HelmetDescribe00.parent.gameObject.SetActive(false);
				});
			}
			break;
		case "1":
			if (isPressed && !this.label_HelmetDescribe01.parent.gameObject.active)
			{
				Helmet helmet2 = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.helmetDatabase[this.CurHelmetIndex];
				// Icon "1" is the first icon of the two-ability layout, matching ability 0 in
				// DisplayHelmetAttribute; its popup grows to x = -1, which mirrors it
				// horizontally.
				this.label_HelmetDescribe01.text = helmet2.helmetAbilities[0].describe.Replace("\\n", "\n");
				this.label_HelmetDescribe01.transform.parent.localScale = Vector3.zero;
				this.label_HelmetDescribe01.parent.gameObject.SetActive(true);
				this.label_HelmetDescribe01.transform.parent.DOScale(new Vector3(-1f, 1f, 1f), 0.1f);
			}
			else if (!isPressed && this.label_HelmetDescribe01.parent.gameObject.active)
			{
				this.label_HelmetDescribe01.transform.parent.DOScale(0f, 0.3f).OnComplete(delegate
				{
					this.label_HelmetDescribe01.parent.gameObject.SetActive(false);
				});
			}
			break;
		case "2":
			if (isPressed && !this.label_HelmetDescribe02.parent.gameObject.active)
			{
				Helmet helmet3 = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.helmetDatabase[this.CurHelmetIndex];
				// Icon "2" shows the second ability, matching DisplayHelmetAttribute's use of
				// helmetAbilities[1] for the third icon.
				this.label_HelmetDescribe02.text = helmet3.helmetAbilities[1].describe.Replace("\\n", "\n");
				this.label_HelmetDescribe02.transform.parent.localScale = Vector3.zero;
				this.label_HelmetDescribe02.parent.gameObject.SetActive(true);
				this.label_HelmetDescribe02.transform.parent.DOScale(Vector3.one, 0.1f);
			}
			else if (!isPressed && this.label_HelmetDescribe02.parent.gameObject.active)
			{
				this.label_HelmetDescribe02.transform.parent.DOScale(0f, 0.3f).OnComplete(delegate
				{
					this.label_HelmetDescribe02.parent.gameObject.SetActive(false);
				});
			}
			break;
		}
	}

	/// <summary>
	/// Shows the helmet's name, its ability icons and levels, and buy prices when it is not owned.
	/// </summary>
	private void DisplayHelmetAttribute(Helmet helmet)
	{
		this.SetHelmetSelectorBtnState();
		bool owned = MSingleton<PlayerData>.Instance.helmets.Contains(helmet.helmetName);
		this.label_helmetName.text = "[5fe3ff]" + helmet.nameForShow;
		// One ability uses the middle icon alone; any other count uses the two side icons with
		// abilities 0 and 1, each labelled as level over 2.
		if (helmet.helmetAbilities.Length == 1)
		{
			this.sprite_HelmetAbility00.gameObject.SetActive(true);
			this.sprite_HelmetAbility01.gameObject.SetActive(false);
			this.sprite_HelmetAbility02.gameObject.SetActive(false);
			this.sprite_HelmetAbility00.transform.Find("label_levelValue").GetComponent<UILabel>().text = helmet.helmetAbilities[0].level + "/2";
			UISprite abilityIcon = this.sprite_HelmetAbility00.transform.Find("sprite_abilityIcon").GetComponent<UISprite>();
			abilityIcon.spriteName = helmet.helmetAbilities[0].helmetAbilitySpriteName;
			abilityIcon.MakePixelPerfect();
		}
		else
		{
			this.sprite_HelmetAbility00.gameObject.SetActive(false);
			this.sprite_HelmetAbility01.gameObject.SetActive(true);
			this.sprite_HelmetAbility02.gameObject.SetActive(true);
			this.sprite_HelmetAbility01.transform.Find("label_levelValue").GetComponentInChildren<UILabel>().text = helmet.helmetAbilities[0].level + "/2";
			this.sprite_HelmetAbility02.transform.Find("label_levelValue").GetComponentInChildren<UILabel>().text = helmet.helmetAbilities[1].level + "/2";
			UISprite firstAbilityIcon = this.sprite_HelmetAbility01.transform.Find("sprite_abilityIcon").GetComponent<UISprite>();
			firstAbilityIcon.spriteName = helmet.helmetAbilities[0].helmetAbilitySpriteName;
			firstAbilityIcon.MakePixelPerfect();
			UISprite secondAbilityIcon = this.sprite_HelmetAbility02.transform.Find("sprite_abilityIcon").GetComponent<UISprite>();
			secondAbilityIcon.spriteName = helmet.helmetAbilities[1].helmetAbilitySpriteName;
			secondAbilityIcon.MakePixelPerfect();
		}
		if (owned)
		{
			this.btn_HelmetPriceCoin.gameObject.SetActive(false);
			this.btn_HelmetPriceSuperCoin.gameObject.SetActive(false);
		}
		else
		{
			this.btn_HelmetPriceCoin.gameObject.SetActive(true);
			UILabel coinPriceLabel = this.btn_HelmetPriceCoin.transform.Find("CoinPrice").GetComponent<UILabel>();
			UISprite coinIcon = this.btn_HelmetPriceCoin.transform.Find("Sprite").GetComponent<UISprite>();
			coinPriceLabel.text = "[b]" + helmet.coinPrice.ToString();
			// Same icon-and-price centring as the suit panel.
			coinPriceLabel.transform.localPosition = new Vector3(coinIcon.width / 2, 3f, 0f);
			coinIcon.transform.localPosition = new Vector3(-coinPriceLabel.width / 2, 3f, 0f);
			this.btn_HelmetPriceSuperCoin.gameObject.SetActive(true);
			UILabel diamondPriceLabel = this.btn_HelmetPriceSuperCoin.transform.Find("DiamondPrice").GetComponent<UILabel>();
			UISprite diamondIcon = this.btn_HelmetPriceSuperCoin.transform.Find("Sprite").GetComponent<UISprite>();
			diamondPriceLabel.text = "[b]" + helmet.superCoinPrice.ToString();
			diamondPriceLabel.transform.localPosition = new Vector3(diamondIcon.width / 2, 3f, 0f);
			diamondIcon.transform.localPosition = new Vector3(-diamondPriceLabel.width / 2, 2f, 0f);
		}
	}

	/// <summary>
	/// generateNew is true only from ChangeHandTrail; the toggle and buy paths pass false because
	/// the trail on the model already matches.
	/// </summary>
	private void DisplayHandTrailAttribute(HandTrail handtrail, bool generateNew)
	{
		this.SetHandTrailSelectorBtnState();
		bool owned = MSingleton<PlayerData>.Instance.handTrails.Contains(handtrail.handTrailName);
		if (!this.optimize && generateNew)
		{
			this.GenerateNewHandTrail(handtrail);
		}
		this.sprite_HandTrail.spriteName = handtrail.handTrailSpriteName;
		if (owned)
		{
			this.btn_HandtrailPriceCoin.gameObject.SetActive(false);
			this.btn_HandtrailPriceSuperCoin.gameObject.SetActive(false);
		}
		else
		{
			this.btn_HandtrailPriceCoin.gameObject.SetActive(true);
			UILabel coinPriceLabel = this.btn_HandtrailPriceCoin.transform.Find("CoinPrice").GetComponent<UILabel>();
			UISprite coinIcon = this.btn_HandtrailPriceCoin.transform.Find("Sprite").GetComponent<UISprite>();
			coinPriceLabel.text = "[b]" + handtrail.coinPrice.ToString();
			coinPriceLabel.transform.localPosition = new Vector3(coinIcon.width / 2, 3f, 0f);
			coinIcon.transform.localPosition = new Vector3(-coinPriceLabel.width / 2, 3f, 0f);
			this.btn_HandtrailPriceSuperCoin.gameObject.SetActive(true);
			UILabel diamondPriceLabel = this.btn_HandtrailPriceSuperCoin.transform.Find("DiamondPrice").GetComponent<UILabel>();
			UISprite diamondIcon = this.btn_HandtrailPriceSuperCoin.transform.Find("Sprite").GetComponent<UISprite>();
			diamondPriceLabel.text = "[b]" + handtrail.superCoinPrice.ToString();
			diamondPriceLabel.transform.localPosition = new Vector3(diamondIcon.width / 2, 3f, 0f);
			diamondIcon.transform.localPosition = new Vector3(-diamondPriceLabel.width / 2, 2f, 0f);
		}
	}

	/// <summary>
	/// Replaces both foot trails: each old object is destroyed at once, and the new ones come from
	/// loadPath01 and sit at zero offset on the left and right FootTrailHolder bones of the _TV
	/// suit, which must exist.
	/// </summary>
	private void GenerateNewHandTrail(HandTrail handTrail)
	{
		if (this.handTrailLeft)
		{
			UnityEngine.Object.DestroyImmediate(this.handTrailLeft);
		}
		this.handTrailLeft = (UnityEngine.Object.Instantiate(Resources.Load(handTrail.loadPath01)) as GameObject);
		this.handTrailLeft.transform.parent = this.suitModel_TV.transform.Find("Bip001/Bip001 Pelvis/Bip001 L Thigh/Bip001 L Calf/Bip001 L Foot/FootTrailHolder");
		this.handTrailLeft.transform.localPosition = Vector3.zero;
		this.handTrailLeft.transform.localRotation = Quaternion.identity;
		if (this.handTrailRight)
		{
			UnityEngine.Object.DestroyImmediate(this.handTrailRight);
		}
		this.handTrailRight = (UnityEngine.Object.Instantiate(Resources.Load(handTrail.loadPath01)) as GameObject);
		this.handTrailRight.transform.parent = this.suitModel_TV.transform.Find("Bip001/Bip001 Pelvis/Bip001 R Thigh/Bip001 R Calf/Bip001 R Foot/FootTrailHolder");
		this.handTrailRight.transform.localPosition = Vector3.zero;
		this.handTrailRight.transform.localRotation = Quaternion.identity;
	}

	/// <summary>
	/// Tweens a bar to targetValue times the limit sprite's width, taking twice the fraction change
	/// in seconds: with a 300-wide limit, 150 now and a target of 0.8, the change is 0.3, so it
	/// takes 0.6 s to reach 240.
	/// </summary>
	private void DoWidthAnimation(UISprite sprite, float targetValue)
	{
		float currentWidth = sprite.width;
		float fractionChange = Mathf.Abs(currentWidth / this.sprite_SuitLimitedMaxSpeed.width - targetValue);
		TweenWidth.Begin(sprite, fractionChange * 2f, (int)(targetValue * this.sprite_SuitLimitedMaxSpeed.width));
	}

	/// <summary>
	/// The active toggle in group 2 tells which panel is open, and its object name selects what is
	/// bought; a success deducts Coins, records ownership, sets it as used and saves.
	/// </summary>
	public void OnBuyBtnCoinClick()
	{
		switch (UIToggle.GetActiveToggle(2).gameObject.name)
		{
		case "Toggle_HandTrail":
		{
			HandTrail handTrail = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.handTrailDatabase[this.CurHandTrailIndex];
			if (handTrail.coinPrice <= MSingleton<PlayerData>.Instance.Coins)
			{
				MSingleton<FlurryAnalysis>.Instance.PurchaseTailEvent(handTrail.handTrailName);
				AudioManager.Instance.PlayBtnClickAndUnlock();
				// Trail guide step on purchase: the coin button goes back under the mask, GO is
				// lifted and tip 2 points at anchor 0.
				if (this.isTrailBeginnerGuideComplete == 0)
				{
					MSingleton<FlurryAnalysis>.Instance.TutorialCompleteEvent("13");
					MSingleton<FlurryAnalysis>.Instance.TutorialShowEvent("14");
					this.btn_HandtrailPriceCoin.GetComponent<UIWidget>().depth = this.attribute_HandTrail.GetComponent<UIWidget>().depth + 1;
					this.btn_HandtrailPriceCoin.transform.GetChild(0).GetComponent<UIWidget>().depth = this.attribute_HandTrail.GetComponent<UIWidget>().depth + 2;
					this.btn_HandtrailPriceCoin.transform.GetChild(1).GetComponent<UIWidget>().depth = this.attribute_HandTrail.GetComponent<UIWidget>().depth + 3;
					this.btn_GO.depth = this.fullScreenMask.depth + 1;
					this.SetBeginnerTips(this.tips_02, 0);
				}
				MSingleton<PlayerData>.Instance.Coins -= handTrail.coinPrice;
				MSingleton<PlayerData>.Instance.handTrails.Add(handTrail.handTrailName);
				MSingleton<PlayerData>.Instance.usedHandTrail = handTrail.handTrailName;
				MSingleton<PlayerData>.Instance.Save();
				this.btn_HandtrailPriceCoin.transform.DOShakeScale(0.2f, 0.3f, 10, 90f, true);
				this.DisplayHandTrailAttribute(handTrail, false);
			}
			else
			{
				this.btn_HandtrailPriceCoin.transform.DOShakeScale(0.2f, 0.3f, 10, 90f, true);
				// The hint gets the shortfall; for example, a price of 500 with 320 coins passes
				// 180.
				this.ShowCoinHint(handTrail.coinPrice - MSingleton<PlayerData>.Instance.Coins);
				AudioManager.Instance.PlayBtnClick();
			}
			break;
		}
		case "Toggle_Helmet":
		{
			Helmet helmet = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.helmetDatabase[this.CurHelmetIndex];
			if (helmet.coinPrice <= MSingleton<PlayerData>.Instance.Coins)
			{
				MSingleton<FlurryAnalysis>.Instance.PurchaseHelmetEvent(helmet.helmetName);
				AudioManager.Instance.PlayBtnClickAndUnlock();
				MSingleton<PlayerData>.Instance.Coins -= helmet.coinPrice;
				MSingleton<PlayerData>.Instance.helmets.Add(helmet.helmetName);
				MSingleton<PlayerData>.Instance.usedHelmet = helmet.helmetName;
				MSingleton<PlayerData>.Instance.Save();
				this.UpdateSpecialSell();
				this.btn_HelmetPriceCoin.transform.DOShakeScale(0.2f, 0.3f, 10, 90f, true);
				this.DisplayHelmetAttribute(helmet);
			}
			else
			{
				this.btn_HelmetPriceCoin.transform.DOShakeScale(0.2f, 0.3f, 10, 90f, true);
				this.ShowCoinHint(helmet.coinPrice - MSingleton<PlayerData>.Instance.Coins);
				AudioManager.Instance.PlayBtnClick();
			}
			break;
		}
		case "Toggle_Suit":
		{
			Suit suit = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.suitDatabase[this.CurSuitIndex];
			if (suit.coinPrice <= MSingleton<PlayerData>.Instance.Coins)
			{
				MSingleton<FlurryAnalysis>.Instance.PurchaseSuitEvent(suit.suitName);
				AudioManager.Instance.PlayBtnClickAndUnlock();
				// An already-owned suit returns here before any coins are spent, though the
				// analytics event and sound have already run.
				if (MSingleton<PlayerData>.Instance.suitsDictionary.ContainsKey(suit.suitName))
				{
					Debug.LogError("this suit is alread owned,but buy button still show");
					return;
				}
				MSingleton<PlayerData>.Instance.Coins -= suit.coinPrice;
				MSingleton<PlayerData>.Instance.suitsDictionary.Add(suit.suitName, 0);
				MSingleton<PlayerData>.Instance.usedSuit = suit.suitName;
				MSingleton<PlayerData>.Instance.Save();
				this.UpdateSpecialSell();
				this.btn_SuitPriceCoin.transform.DOShakeScale(0.2f, 0.3f, 10, 90f, true);
				this.DisplaySuitAttribute(suit);
			}
			else
			{
				this.btn_SuitPriceCoin.transform.DOShakeScale(0.2f, 0.3f, 10, 90f, true);
				this.ShowCoinHint(suit.coinPrice - MSingleton<PlayerData>.Instance.Coins);
				AudioManager.Instance.PlayBtnClick();
			}
			break;
		}
		}
	}

	/// <summary>
	/// Same flow as the coin purchase, paid in SuperCoins, with no guide step.
	/// </summary>
	public void OnBuyBtnSuperCoinClick()
	{
		switch (UIToggle.GetActiveToggle(2).gameObject.name)
		{
		case "Toggle_HandTrail":
		{
			HandTrail handTrail = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.handTrailDatabase[this.CurHandTrailIndex];
			if (handTrail.superCoinPrice <= MSingleton<PlayerData>.Instance.SuperCoins)
			{
				AudioManager.Instance.PlayBtnClickAndUnlock();
				MSingleton<FlurryAnalysis>.Instance.PurchaseTailEvent(handTrail.handTrailName);
				MSingleton<PlayerData>.Instance.SuperCoins -= handTrail.superCoinPrice;
				MSingleton<PlayerData>.Instance.handTrails.Add(handTrail.handTrailName);
				MSingleton<PlayerData>.Instance.usedHandTrail = handTrail.handTrailName;
				MSingleton<PlayerData>.Instance.Save();
				this.btn_HandtrailPriceSuperCoin.transform.DOShakeScale(0.2f, 0.3f, 10, 90f, true);
				this.DisplayHandTrailAttribute(handTrail, false);
			}
			else
			{
				this.btn_HandtrailPriceSuperCoin.transform.DOShakeScale(0.2f, 0.3f, 10, 90f, true);
				this.ShowSuperCoinHint(handTrail.superCoinPrice - MSingleton<PlayerData>.Instance.SuperCoins);
				AudioManager.Instance.PlayBtnClick();
			}
			break;
		}
		case "Toggle_Helmet":
		{
			Helmet helmet = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.helmetDatabase[this.CurHelmetIndex];
			if (helmet.superCoinPrice <= MSingleton<PlayerData>.Instance.SuperCoins)
			{
				AudioManager.Instance.PlayBtnClickAndUnlock();
				MSingleton<FlurryAnalysis>.Instance.PurchaseHelmetEvent(helmet.helmetName);
				MSingleton<PlayerData>.Instance.SuperCoins -= helmet.superCoinPrice;
				MSingleton<PlayerData>.Instance.helmets.Add(helmet.helmetName);
				MSingleton<PlayerData>.Instance.usedHelmet = helmet.helmetName;
				MSingleton<PlayerData>.Instance.Save();
				this.UpdateSpecialSell();
				this.btn_HelmetPriceSuperCoin.transform.DOShakeScale(0.2f, 0.3f, 10, 90f, true);
				this.DisplayHelmetAttribute(helmet);
			}
			else
			{
				this.btn_HelmetPriceSuperCoin.transform.DOShakeScale(0.2f, 0.3f, 10, 90f, true);
				this.ShowSuperCoinHint(helmet.superCoinPrice - MSingleton<PlayerData>.Instance.SuperCoins);
				AudioManager.Instance.PlayBtnClick();
			}
			break;
		}
		case "Toggle_Suit":
		{
			Suit suit = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.suitDatabase[this.CurSuitIndex];
			if (suit.superCoinPrice <= MSingleton<PlayerData>.Instance.SuperCoins)
			{
				AudioManager.Instance.PlayBtnClickAndUnlock();
				MSingleton<FlurryAnalysis>.Instance.PurchaseSuitEvent(suit.suitName);
				if (MSingleton<PlayerData>.Instance.suitsDictionary.ContainsKey(suit.suitName))
				{
					Debug.LogError("this suit is alread owned,but buy button still show");
					return;
				}
				MSingleton<PlayerData>.Instance.SuperCoins -= suit.superCoinPrice;
				MSingleton<PlayerData>.Instance.suitsDictionary.Add(suit.suitName, 0);
				MSingleton<PlayerData>.Instance.usedSuit = suit.suitName;
				MSingleton<PlayerData>.Instance.Save();
				this.UpdateSpecialSell();
				this.btn_SuitPriceSuperCoin.transform.DOShakeScale(0.2f, 0.3f, 10, 90f, true);
				this.DisplaySuitAttribute(suit);
			}
			else
			{
				this.btn_SuitPriceSuperCoin.transform.DOShakeScale(0.2f, 0.3f, 10, 90f, true);
				this.ShowSuperCoinHint(suit.superCoinPrice - MSingleton<PlayerData>.Instance.SuperCoins);
				AudioManager.Instance.PlayBtnClick();
			}
			break;
		}
		}
	}

	/// <summary>
	/// Marks a sale as bought when both the suit and the helmet at the same database index are
	/// owned, index 2 for the first and 4 for the second; the databases need at least five entries.
	/// </summary>
	public void UpdateSpecialSell()
	{
		if (MSingleton<PlayerData>.Instance.suitsDictionary.ContainsKey(MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.suitDatabase[2].suitName) && MSingleton<PlayerData>.Instance.helmets.Contains(MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.helmetDatabase[2].helmetName))
		{
			MSingleton<SpecialSell>.Instance.UpdateFirst();
			MSingleton<PlayerData>.Instance.purchaseFistSell = true;
		}
		if (MSingleton<PlayerData>.Instance.suitsDictionary.ContainsKey(MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.suitDatabase[4].suitName) && MSingleton<PlayerData>.Instance.helmets.Contains(MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.helmetDatabase[4].helmetName))
		{
			MSingleton<SpecialSell>.Instance.UpdateSecond();
			MSingleton<PlayerData>.Instance.purchaseSecondSell = true;
		}
	}

	/// <summary>
	/// Offers the first pack among indices 0 to 5 whose coinCount covers the shortfall, falling
	/// back to 5; confirming opens the store with true for the coin tab.
	/// </summary>
	private void ShowCoinHint(int lackOfMoney)
	{
		string title = Consts.CoinHintTitle;
		int packIndex = 5;
		for (int i = 0; i <= 5; i++)
		{
			if (Platform.coinCount[i] >= lackOfMoney)
			{
				packIndex = i;
				break;
			}
		}
		string infoContent = string.Format("You need {0} more {1}.\nBuy {2} for US $ {3}?", new object[]
		{
			lackOfMoney,
			"coins",
			Platform.coinCount[packIndex],
			Platform.prices[packIndex]
		});
		MSingleton<ContextManager>.Instance.Push(new HintWindowContext(title, infoContent, true, delegate
		{
			MSingleton<ContextManager>.Instance.Push(new StoreMenuContext(true));
		}));
	}

	/// <summary>
	/// Diamond packs live at indices 6 to 11 of the same arrays, with 11 as the fallback; the store
	/// opens with false.
	/// </summary>
	private void ShowSuperCoinHint(int lackOfMoney)
	{
		string title = "Not enough diamonds!";
		int packIndex = 11;
		for (int i = 6; i <= 11; i++)
		{
			if (Platform.coinCount[i] >= lackOfMoney)
			{
				packIndex = i;
				break;
			}
		}
		string infoContent = string.Format("You need {0} more {1}.\nBuy {2} for US $ {3}?", new object[]
		{
			lackOfMoney,
			"diamonds",
			Platform.coinCount[packIndex],
			Platform.prices[packIndex]
		});
		MSingleton<ContextManager>.Instance.Push(new HintWindowContext(title, infoContent, true, delegate
		{
			MSingleton<ContextManager>.Instance.Push(new StoreMenuContext(false));
		}));
	}

	/// <summary>
	/// Only owned suits can be upgraded, since the dictionary lookup needs the key; the cost is the
	/// current level's upgradeCoinCost.
	/// </summary>
	public void OnSuitUpgradeBtnClick()
	{
		Suit suit = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.suitDatabase[this.CurSuitIndex];
		int level = MSingleton<PlayerData>.Instance.suitsDictionary[suit.suitName];
		if (suit.suitAttributes[level].upgradeCoinCost <= MSingleton<PlayerData>.Instance.Coins)
		{
			// The event uses the level being reached, so level 1 logs the suit name followed by
			// "--2".
			MSingleton<FlurryAnalysis>.Instance.UpgradeSuitEvent(suit.suitName + "--" + (level + 1));
			AudioManager.Instance.PlayBtnClickAndUpgrade();
			MSingleton<PlayerData>.Instance.Coins -= suit.suitAttributes[level].upgradeCoinCost;
			MSingleton<PlayerData>.Instance.suitsDictionary[suit.suitName]++;
			MSingleton<PlayerData>.Instance.suitUpgradeTimes++;
			MSingleton<PlayerData>.Instance.Save();
			this.btn_SuitUpgrade.transform.DOShakeScale(0.2f, 0.3f, 10, 90f, true);
			this.DisplaySuitAttribute(suit);
		}
		else
		{
			this.btn_SuitUpgrade.transform.DOShakeScale(0.2f, 0.3f, 10, 90f, true);
			this.ShowCoinHint(suit.suitAttributes[level].upgradeCoinCost - MSingleton<PlayerData>.Instance.Coins);
			AudioManager.Instance.PlayBtnClick();
		}
	}

	/// <summary>
	/// Shows a guide tip and moves the pointer to the given anchor over 0.5 s; the tip sits two
	/// above the mask and its first child one above, and index 0 also pops the tip in from zero
	/// scale over 1 s.
	/// </summary>
	private void SetBeginnerTips(string text, int index)
	{
		this.beginner_tips.gameObject.SetActive(true);
		this.beginner_handTarget.transform.DOLocalMove(this.beginner_anchors[index].localPosition, 0.5f, false);
		this.beginner_tips.text = text;
		this.beginner_tips.depth = this.fullScreenMask.depth + 2;
		this.beginner_tips.transform.GetChild(0).GetComponent<UIWidget>().depth = this.fullScreenMask.depth + 1;
		if (index == 0)
		{
			this.beginner_tips.transform.localScale = Vector3.zero;
			this.beginner_tips.transform.DOScale(Vector3.one, 1f).SetEase(Ease.OutQuint);
		}
	}
}
