/*
 * Runs the selection scene. It sizes the UI root and the terrain background grid to the screen,
 * scrolls the grid to the player's terrain and then opens the starting view. Start runs
 * AdapativeBackgrounds, InitBackgroundGrid and Init in that order, because the grid offset uses
 * the cell width the adaptation computes. Init pushes a character-select context that
 * DeactiveDelay pops at the end of the frame; DeactiveDelay then subscribes the coin labels to
 * PlayerData events and pushes the view named by selectSceneStartView. Update maps the Escape key
 * to the back or close handler of the view on top of the context stack.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using QuavaVan;

public class SelectSceneManager : MonoBehaviour
{
    /// <summary>
    /// One day in DateTime ticks of 100 ns: 86,400 s × 10,000,000 = 864,000,000,000.
    /// </summary>
    private const long DAY = 864000000000L;

    public UIGrid grid_bg;//The grid is used to show the terrain background

    public UILabel lable_Coin;
    public UILabel lable_SuperCoin;

    public GameObject characterSelectEnv;

    public Transform cameraPoint_Suit;
    public Transform cameraPoint_Helmet;
    public Transform cameraPoint_HandTrail;
    
    public Transform playerModelPoint_TV;
    public Transform playerModelPoint_Platform;

    public GameObject previewFlyingCharacter;

    public Fading fading;

    public Transform btn_coin;
    public Transform btn_supercoin;

    /// <summary>
    /// Screen size in UI units after scaling by the UI root's active height, filled in by
    /// CalculateScreenWidthHeight.
    /// </summary>
    private int mRealScreenWidth;
    private int mRealScreenHeight;
    /// <summary>
    /// Design resolution of 480 × 800 (height/width 1.667) that the adaptation methods scale
    /// against.
    /// </summary>
    private int cDesignWidth = 480;
    private int cDesignHeight = 800;
    private UIRoot m_UIRoot;

    private void Start()
    {
        AdapativeBackgrounds();
        // The saved terrain is turned into a grid index, so the background starts on that
        // terrain's picture.
        int index = MSingleton<PlayerSelectedInfo>.Instance.TerrainDatabaseAsset.GetTerrainIndex(MSingleton<PlayerData>.Instance.usedTerrain);
        InitBackgroundGrid(index);
        Init();
    }

    public void Init()
    {
        //No time scale change while in select scene
        Time.timeScale = 1;

        lable_Coin.text = "[b][i]" + MSingleton<PlayerData>.Instance.Coins;
        lable_SuperCoin.text = "[b][i]" + MSingleton<PlayerData>.Instance.SuperCoins;
        // This character-select context is pushed with both flags false and popped by
        // DeactiveDelay at the end of the frame, before the real start view goes on the stack.
        MSingleton<ContextManager>.Instance.Push(new CharacterSelectContext(this,false,false));
        StartCoroutine(DeactiveDelay());
    }

    private IEnumerator DeactiveDelay()
    {
        yield return new WaitForEndOfFrame();

        MSingleton<ContextManager>.Instance.Pop();

        // The labels are subscribed only after the first frame, and OnDisable removes the same two
        // handlers.
        MSingleton<PlayerData>.Instance.OnCoinChangeEvent += OnCoinChange;
        MSingleton<PlayerData>.Instance.OnSuperCoinChangeEvent += OnSuperCoinChange;

        switch (MSingleton<PlayerSelectedInfo>.Instance.selectSceneStartView)
        {
            case SelectSceneStartView.Suit:
                bool showSale = false;
                // Time the sale was last shown, in ticks; 0 means never shown.
                long saleShowTime = long.Parse(PlayerPrefs.GetString("SaleShowTimeCharacterView", "0"));
                // The sale is offered only while at least one of the two sales is unbought, and at
                // most once a day. If it was shown at ticks T, it returns only when now minus T
                // reaches DAY, and the new time is then saved.
                if (!MSingleton<PlayerData>.Instance.purchaseFistSell || !MSingleton<PlayerData>.Instance.purchaseSecondSell)
                {
                    if (System.DateTime.Now.Ticks - saleShowTime >= DAY || saleShowTime == 0)
                    {
                        PlayerPrefs.SetString("SaleShowTimeCharacterView", System.DateTime.Now.Ticks.ToString());
                        showSale = true;
                    }
                }
                MSingleton<ContextManager>.Instance.Push(new CharacterSelectContext(this,showSale,true));
                break;
            case SelectSceneStartView.Terrain:
                MSingleton<ContextManager>.Instance.Push(new TerrainSelectContext(this));
                break;
            case SelectSceneStartView.Level:
                MSingleton<ContextManager>.Instance.Push(new LevelSelectContex(this));
                break;
        }
    }

    /// <summary>
    /// Init the grid bg
    /// </summary>
    /// <param name="terrainIndex">Current Terrain index</param>
    public void InitBackgroundGrid(int terrainIndex)
    {
        // repositionNow asks the grid to lay out its children again. The grid shifts left one cell
        // per index so that the chosen picture sits at the origin; for example, a cell width of
        // 480 and index 2 give x = -960.
        grid_bg.repositionNow = true;
        grid_bg.transform.localPosition = new Vector3(-grid_bg.cellWidth * terrainIndex, 0, 0);
    }

    private void OnDisable()
    {
        MSingleton<PlayerData>.Instance.OnCoinChangeEvent -= OnCoinChange;
        MSingleton<PlayerData>.Instance.OnSuperCoinChangeEvent -= OnSuperCoinChange;
    }
    private void OnCoinChange(int value)
    {
        lable_Coin.text = "[b][i]" + value;
    }

    private void OnSuperCoinChange(int value)
    {
        lable_SuperCoin.text = "[b][i]" + value;
    }

    //Create a shake animation when we click the coinStoreButton.After animation ended 0.2S .we push a storeMenuContext
    public void OnCoinStoreBtnClick()
    {
        AudioManager.Instance.PlayBtnClick();
        // The true flag here, against false in OnSuperCoinStoreBtnClick, is the only difference
        // between the two store buttons.
        btn_coin.transform.DOShakeScale(0.2f, 0.3f, 10, 90, true).OnComplete
            (
                delegate
                {
                    MSingleton<ContextManager>.Instance.Push(new StoreMenuContext(true));
                }
            );
    }

    public void OnSuperCoinStoreBtnClick()
    {
        AudioManager.Instance.PlayBtnClick();
        btn_supercoin.transform.DOShakeScale(0.2f, 0.3f, 10, 90, true).OnComplete
            (
                delegate
                {
                    MSingleton<ContextManager>.Instance.Push(new StoreMenuContext(false));
                }
            );
    }

    /// <summary>
    /// Change the background picture
    /// </summary>
    /// <param name="terrainIndex">Current Terrain Index</param>
    public void ChangeTerrain(int terrainIndex)
    {
        // Same offset as InitBackgroundGrid, one cell width per index, but without asking the grid
        // to reposition.
        var terrainPos = new Vector3(-terrainIndex * grid_bg.cellWidth, 0, 0);
        grid_bg.transform.localPosition = terrainPos;
    }

    /// <summary>
    /// Adapative the scene ui
    /// </summary>
    private void AdapativeBackgrounds()
    {
        // The scene must hold an object named "UI Root" with a UIRoot component. The order
        // matters: manualHeight is set before CalculateScreenWidthHeight reads activeHeight, and
        // AdaptiveBackgroundSprite needs the real sizes that calculation stores.
        m_UIRoot = GameObject.Find("UI Root").GetComponent<UIRoot>();
        AdaptiveManualHeight(m_UIRoot);
        CalculateScreenWidthHeight();
        AdaptiveBackgroundSprite();
    }

    /// <summary>
    /// Calculate current screen real width and height
    /// </summary>
    private void CalculateScreenWidthHeight()
    {
        // Screen pixels are converted to UI units by activeHeight / Screen.height; with
        // activeHeight 800 on a 1080 × 1920 screen the scale is 0.4167 and the real size is 450 ×
        // 800.
        float _currenScale = (float)m_UIRoot.activeHeight / Screen.height;
        mRealScreenWidth = Mathf.CeilToInt(Screen.width * _currenScale);
        mRealScreenHeight = Mathf.CeilToInt(Screen.height * _currenScale);
    }

    /// <summary>
    /// Adaptive the ui scene height
    /// </summary>
    /// <param name="uiRoot">Game object'UI Root'component 'UIroot'</param>
    public void AdaptiveManualHeight(UIRoot uiRoot)
    {
        // A screen taller than 800/480 gets a manual height that keeps the width at 480 UI units.
        // For 1080 × 2340 the ratio is 2.17, so manualHeight is 480 / 1080 × 2340 = 1040; wider
        // screens keep 800.
        if (System.Convert.ToSingle(Screen.height) / Screen.width > System.Convert.ToSingle(cDesignHeight) / cDesignWidth)
        {
            uiRoot.manualHeight = Mathf.RoundToInt(System.Convert.ToSingle(cDesignWidth) / Screen.width * Screen.height);
        }
        else
        {
            uiRoot.manualHeight = cDesignHeight;
        }
    }

    /// <summary>
    /// Adapation the background picture
    /// </summary>
    public void AdaptiveBackgroundSprite()
    {
        float _heightScale = (float)mRealScreenHeight / cDesignHeight;
        float _widthScale = (float)mRealScreenWidth / cDesignWidth;

        int cellHeight = 0;
        int cellWidth = 0;

        // When the real size is below the design size on both axes, the cell shrinks by the
        // smaller scale so that it fits. Otherwise it grows by the larger scale so that it covers
        // the screen, with the aspect ratio kept. For example, real 480 × 1040 gives a height
        // scale of 1.3 and a width scale of 1.0, so the cell becomes 624 × 1040.
        if (mRealScreenWidth < cDesignWidth && mRealScreenHeight < cDesignHeight)
        {
            if (_heightScale <= _widthScale)
            {
                cellHeight = Mathf.RoundToInt(cDesignHeight * _heightScale);
                cellWidth = Mathf.RoundToInt(cDesignWidth * _heightScale);
            }
            else
            {
                cellHeight = Mathf.RoundToInt(cDesignHeight * _widthScale);
                cellWidth = Mathf.RoundToInt(cDesignWidth * _widthScale);
            }
        }
        else
        {
            if (_heightScale <= _widthScale)
            {
                cellHeight = Mathf.RoundToInt(cDesignHeight * _widthScale);
                cellWidth = Mathf.RoundToInt(cDesignWidth * _widthScale);
            }
            else
            {
                cellHeight = Mathf.RoundToInt(cDesignHeight * _heightScale);
                cellWidth = Mathf.RoundToInt(cDesignWidth * _heightScale);
            }
        }

        grid_bg.cellHeight = cellHeight;
        grid_bg.cellWidth = cellWidth;

        // Every child of the grid must carry a UITexture, which is resized to exactly one cell.
        for (int i = 0; i < grid_bg.transform.childCount; i++)
        {
            grid_bg.GetChild(i).GetComponent<UITexture>().SetDimensions(cellWidth, cellHeight);
        }

        grid_bg.repositionNow = true;
    }

    private void Update()
    {
        //Esc button
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Tutorial progress flags stored in PlayerPrefs, where 0 means not finished; while the
            // first-level guide is unfinished, Escape is ignored on the terrain, level and
            // character views.
            var firstLevelFinish = PlayerPrefs.GetInt("isFirstLevelBeginnerGuidComplete", 0);
            var trailBeginnerGuideFinish = PlayerPrefs.GetInt("isTrailBeginnerGuideComplete", 0);
            // The type name of the top context's view picks the handler; the store, hint,
            // store-hint and special-sale windows close whatever the tutorial state.
            var currContext = MSingleton<ContextManager>.Instance.PeekOrNull().ViewType.Name;
            switch (currContext)
            {

                case "TerrainSelectView":
                    if (firstLevelFinish == 0)
                    {
                        return;
                    }
                    var terrainSelectGO = MSingleton<UIManager>.Instance.GetSingleUI(UIType.TerrainSelect);
                    // If the view's UI object is not found, Escape does nothing.
                    if (terrainSelectGO != null)
                    {
                        terrainSelectGO.GetComponent<TerrainSelectView>().OnBackBtnClick();
                    }
                    break;
                case "LevelSelectView":
                    if (firstLevelFinish == 0)
                    {
                        return;
                    }
                    // Level and character views also need the trail guide finished, while the
                    // terrain view needs only the first-level guide.
                    if (trailBeginnerGuideFinish == 0)
                    {
                        return;
                    }
                    var levelSelectGO = MSingleton<UIManager>.Instance.GetSingleUI(UIType.LevelSelect);
                    if (levelSelectGO != null)
                    {
                        levelSelectGO.GetComponent<LevelSelectView>().OnBackBtnClick();
                    }
                    break;
                case "CharacterSelectView":
                    if (firstLevelFinish == 0)
                    {
                        return;
                    }
                    if (trailBeginnerGuideFinish == 0)
                    {
                        return;
                    }
                    var characterSelectGO = MSingleton<UIManager>.Instance.GetSingleUI(UIType.CharacterSelect);
                    if (characterSelectGO != null)
                    {
                        characterSelectGO.GetComponent<CharacterSelectView>().OnBackBtnClick();
                    }
                    break;
                case "StoreMenuView":
                    var storeMenuGO = MSingleton<UIManager>.Instance.GetSingleUI(UIType.Store);
                    if (storeMenuGO != null)
                    {
                        storeMenuGO.GetComponent<StoreMenuView>().OnBackBtnClick();
                    }
                    break;
                case "HintWindowView":
                    var hintGo = MSingleton<UIManager>.Instance.GetSingleUI(UIType.Hint);
                    if (hintGo != null)
                    {
                        hintGo.GetComponent<HintWindowView>().OnCloseBtnClick();
                    }
                    break;
                case "StoreHintWindowView":
                    var storeHintGo = MSingleton<UIManager>.Instance.GetSingleUI(UIType.StoreHint);
                    if (storeHintGo != null)
                    {
                        storeHintGo.GetComponent<StoreHintWindowView>().OnNoBtnClick();
                    }
                    break;
                case "SpecialSellView":
                    var specialSellGo = MSingleton<UIManager>.Instance.GetSingleUI(UIType.SpecialSell);
                    if (specialSellGo != null)
                    {
                        specialSellGo.GetComponent<SpecialSellView>().OnCloseBtnClick();
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
