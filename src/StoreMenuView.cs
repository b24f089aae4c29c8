/*
 * Store with two tabs, coins and super coins, each holding six purchase buttons. Entering sets the
 * balance labels and subscribes to balance changes, toggle changes and purchase success, then
 * picks the opening tab from the context. OnExit removes each of these subscriptions so they do
 * not pile up across visits. Tapping a button shakes it and then bills the SKU at its index. The
 * purchase callback maps the returned SKU back to that index and credits the matching currency,
 * and the change handlers rewrite the labels.
 */
using UnityEngine;
using DG.Tweening;
using QuavaVan;

public class StoreMenuView : BaseView
{
    public UILabel lable_Coin;
    public UILabel lable_SuperCoin;
    public UIToggle toggle_coin;
    public UIToggle toggle_superCoin;
    public GameObject menu_coin;
    public GameObject menu_superCoin;
    public Transform storeMenu;
    /// <summary>
    /// Indexed like Platform.coinSkus: 0–5 are coin items and 6–11 are super coin items.
    /// </summary>
    public Transform[] buttons;


    bool canClose = false;

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        gameObject.SetActive(true);

        Platform.Instance.RegisterOnPurchaseListener(OnItemPurchaseSuccessCallback);

        canClose = false;
        lable_Coin.text = "[b][i]" + MSingleton<PlayerData>.Instance.Coins;
        lable_SuperCoin.text = "[b][i]" + MSingleton<PlayerData>.Instance.SuperCoins;

        MSingleton<PlayerData>.Instance.OnCoinChangeEvent += OnCoinChange;
        MSingleton<PlayerData>.Instance.OnSuperCoinChangeEvent += OnSuperCoinChange;

        storeMenu.localScale = Vector3.one * 0.9f;
        // canClose becomes true when this 0.3 s scale-in ends, and the back button is ignored
        // until then.
        storeMenu.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack)
            .OnComplete(() =>
            {
                canClose = true;
            });


        StoreMenuContext storeContext = ((StoreMenuContext)context);

        toggle_coin.value = storeContext.showCointToggle;
        toggle_superCoin.value = !storeContext.showCointToggle;

        // The handlers are added after the toggle values are set. Both then run once by hand so
        // exactly one menu is active from the start.
        EventDelegate.Add(toggle_coin.onChange, CoinToggle);
        EventDelegate.Add(toggle_superCoin.onChange, SuperCoinToggle);

        CoinToggle();
        SuperCoinToggle();
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);

        Platform.Instance.UnRegisterOnPurchaseListener(OnItemPurchaseSuccessCallback);

        EventDelegate.Remove(toggle_coin.onChange, CoinToggle);
        EventDelegate.Remove(toggle_superCoin.onChange, SuperCoinToggle);

        MSingleton<PlayerData>.Instance.OnCoinChangeEvent -= OnCoinChange;
        MSingleton<PlayerData>.Instance.OnSuperCoinChangeEvent -= OnSuperCoinChange;

        gameObject.SetActive(false);
    }

    void OnStoreItemClick(int itemIndex)
    {
        AudioManager.Instance.PlayBtnClick();

        buttons[itemIndex].DOShakeScale(0.2f, 0.3f, 10, 90, true)
            .OnComplete(()=>
            {
                // Billing waits for the shake to finish and uses the captured itemIndex.
                Platform.Billing(Platform.coinSkus[itemIndex]);
            });
    }

    void OnItemPurchaseSuccessCallback(string skuId)
    {
        Debug.Log("ItemPurchaseSuccess");
        // Example: a SKU at index 3 adds coinCount[3] coins, and one at index 8 adds coinCount[8]
        // super coins. A match at any other index only ends the loop.
        for(int i=0;i<Platform.coinSkus.Length;i++)
        {
            if (skuId.Equals(Platform.coinSkus[i]))
            {
                if(i>=0&&i<=5)
                {
                    MSingleton<FlurryAnalysis>.Instance.CoinChargeEvent(skuId);
                    MSingleton<PlayerData>.Instance.Coins += Platform.coinCount[i];
                    MSingleton<PlayerData>.Instance.Save();
                }
                else if(i>=6&&i<=11)
                {

                    MSingleton<FlurryAnalysis>.Instance.SuperCoinChargeEvent(skuId);
                    MSingleton<PlayerData>.Instance.SuperCoins += Platform.coinCount[i];
                    MSingleton<PlayerData>.Instance.Save();


                }
                break;
            }
        }
    }

    /// <summary>
    /// These are button handlers. Coin buttons pass indices 0–5 and super coin buttons pass 6–11.
    /// </summary>
    public void OnCoin_0_Click()
    {
        OnStoreItemClick(0);
    }
    public void OnCoin_1_Click()
    {
        OnStoreItemClick(1);
    }
    public void OnCoin_2_Click()
    {
        OnStoreItemClick(2);
    }
    public void OnCoin_3_Click()
    {
        OnStoreItemClick(3);
    }
    public void OnCoin_4_Click()
    {
        OnStoreItemClick(4);
    }
    public void OnCoin_5_Click()
    {
        OnStoreItemClick(5);
    }
    public void OnSuperCoin_0_Click()
    {
        OnStoreItemClick(6);
    }
    public void OnSuperCoin_1_Click()
    {
        OnStoreItemClick(7);
    }
    public void OnSuperCoin_2_Click()
    {
        OnStoreItemClick(8);
    }
    public void OnSuperCoin_3_Click()
    {
        OnStoreItemClick(9);
    }
    public void OnSuperCoin_4_Click()
    {
        OnStoreItemClick(10);
    }
    public void OnSuperCoin_5_Click()
    {
        OnStoreItemClick(11);
    }

    void OnCoinChange(int value)
    {
        lable_Coin.text = "[b][i]" + value;
    }

    void OnSuperCoinChange(int value)
    {
        lable_SuperCoin.text = "[b][i]" + value;
    }

    public void OnBackBtnClick()
    {
        // Blocks closing before the scale-in ends and prevents a double pop.
        if (!canClose) return;
        canClose = false;
        AudioManager.Instance.PlayBtnClick();
        storeMenu.DOScale(Vector3.one * 0.9f, 0.22f).SetEase(Ease.InBack)
            .OnComplete(() =>
            {
                MSingleton<ContextManager>.Instance.Pop();
            });
    }


    public void CoinToggle()
    {
        bool isCoin = toggle_coin.value;
        menu_coin.SetActive(isCoin);
        if (isCoin)
        {
            // The click sound plays only when touch or mouse input is present, so the manual calls
            // from OnEnter normally stay silent.
            if (Input.touchCount != 0 || Input.GetMouseButtonDown(0))
            {
                AudioManager.Instance.PlayBtnClick();
            }
        }
    }

    public void SuperCoinToggle()
    {
        bool isSuperCoin = toggle_superCoin.value;
        menu_superCoin.SetActive(isSuperCoin);
        if (isSuperCoin)
        {
            if (Input.touchCount != 0 || Input.GetMouseButtonDown(0))
            {
                AudioManager.Instance.PlayBtnClick();
            }
        }
    }



}
