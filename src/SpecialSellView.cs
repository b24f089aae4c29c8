/*
 * Shows a limited-time gift pack. Its price label, texture and billing SKU depend on whether
 * SpecialSell reports the first or the second offer. Entering slides the panel in, fills it with
 * UpdateSpecialSell and registers a purchase listener that OnExit removes. A successful purchase
 * advances the offer and grants coins, super coins and a helmet and suit, paying half their coin
 * price instead for items already owned. It then saves and pushes a thank-you hint window. After
 * the first pack the view stays open and is refreshed; after the second it is popped before the
 * hint appears.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using QuavaVan;

public class SpecialSellView : BaseView
{
    public UILabel label_buybtn;
    public UITexture texture_specialsell;
    bool canClose = false;
    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);

        MSingleton<SpecialSell>.Instance.GetTimeOnSaleLeft();

        gameObject.SetActive(true);
        canClose = false;
        // Unlike the pause view, these tweens run on scaled time.
        texture_specialsell.transform.localPosition = new Vector3(-Screen.width, 0, 0);
        texture_specialsell.transform.DOLocalMoveX(0, 0.5f).SetEase(Ease.OutBack)
            .OnComplete(() =>
            {
                canClose = true;
            });


        UpdateSpecialSell();
        // Registered after the panel is filled. It is paired with the unregister in OnExit so a
        // closed view stops handling purchases.
        Platform.Instance.RegisterOnPurchaseListener(OnGiftPurchaseSuccessCallBack);


    }
    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        Platform.Instance.UnRegisterOnPurchaseListener(OnGiftPurchaseSuccessCallBack);
        gameObject.SetActive(false);
    }
    public void OnBuyBtnClick()
    {
        // Any other offer state does nothing on tap. Billing starts only after the 0.2 s shake
        // finishes.
        if(MSingleton<SpecialSell>.Instance.currentSpecialSell==SpecialSellType.First)
        {
            AudioManager.Instance.PlayBtnClick();
            Debug.Log("gift 01");
            MSingleton<FlurryAnalysis>.Instance.BuyLTOEvent("gift 01");
            label_buybtn.transform.DOShakeScale(0.2f, 0.3f, 10, 90, true)
            .OnComplete(() =>
            {
                Platform.Billing(Platform.coinSkus[12]);
            });
        }
        else if(MSingleton<SpecialSell>.Instance.currentSpecialSell==SpecialSellType.Second)
        {
            AudioManager.Instance.PlayBtnClick();
            MSingleton<FlurryAnalysis>.Instance.BuyLTOEvent("gift 02");
            label_buybtn.transform.DOShakeScale(0.2f, 0.3f, 10, 90, true)
            .OnComplete(() =>
            {
                Platform.Billing(Platform.coinSkus[13]);
            });
            Debug.Log("gift 02");
        }
    }
    public void OnCloseBtnClick()
    {
        // Ignores taps before the slide-in ends and after the first close, so the context is
        // popped once.
        if (!canClose) return;
        canClose = false;
        AudioManager.Instance.PlayBtnClick();
        texture_specialsell.transform.DOLocalMoveX(-Screen.width, 0.3f)
        .OnComplete(() =>
        {
            MSingleton<ContextManager>.Instance.Pop();
        });
    }

    void OnGiftPurchaseSuccessCallBack(string skuId)
    {
        Debug.Log("GiftPurchaseSuccess");
        // Matches the same SKU indices the buy button bills. Any other SKU is ignored.
        if (skuId==Platform.coinSkus[12])
        {
            MSingleton<SpecialSell>.Instance.UpdateNext();
            MSingleton<PlayerData>.Instance.purchaseFistSell = true;

            MSingleton<FlurryAnalysis>.Instance.SuccessLTOEvent("gift 01");
            LevelProgressFlurryEvent("gift 01");

            // Index 2 of each database is the item pair for the first pack.
            Helmet helmet = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.helmetDatabase[2];
            Suit suit = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.suitDatabase[2];
            int coins = 30000;
            // Example: if the helmet is owned but the suit is not, the player gets 30000 +
            // helmet.coinPrice / 2 coins and the suit is equipped. Integer division means a price
            // of 1501 adds 750.
            if (MSingleton<PlayerData>.Instance.helmets.Contains(helmet.helmetName))
            {
                coins += helmet.coinPrice / 2;
            }
            else
            {
                MSingleton<PlayerData>.Instance.helmets.Add(helmet.helmetName);
                MSingleton<PlayerData>.Instance.usedHelmet = helmet.helmetName;
            }

            if (MSingleton<PlayerData>.Instance.suitsDictionary.ContainsKey(suit.suitName))
            {
                coins += suit.coinPrice / 2;
            }
            else
            {
                // A new suit is added with the value 0 and becomes the used suit.
                MSingleton<PlayerData>.Instance.suitsDictionary.Add(suit.suitName, 0);
                MSingleton<PlayerData>.Instance.usedSuit = suit.suitName;
            }

            MSingleton<PlayerData>.Instance.Coins += coins;
            MSingleton<PlayerData>.Instance.SuperCoins += 300;
            MSingleton<PlayerData>.Instance.Save();

            // Refreshes the label and texture from the offer state after UpdateNext, while the
            // view stays open.
            UpdateSpecialSell();

            MSingleton<ContextManager>.Instance.Push(new HintWindowContext(
            "Thanks!",
            "Next exclusive offer is\nbeginning.",
            false,
            () =>
            {

            }));

            

        }
        else if(skuId==Platform.coinSkus[13])
        {
            MSingleton<SpecialSell>.Instance.UpdateNext();
            MSingleton<PlayerData>.Instance.purchaseSecondSell = true;

            MSingleton<FlurryAnalysis>.Instance.SuccessLTOEvent("gift 02");
            LevelProgressFlurryEvent("gift 02");

            // Same grant as the first pack, using the items at index 4, a 50000 coin base and 500
            // super coins.
            Helmet helmet = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.helmetDatabase[4];
            Suit suit = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.suitDatabase[4];
            int coins = 50000;
            if (MSingleton<PlayerData>.Instance.helmets.Contains(helmet.helmetName))
            {
                coins += helmet.coinPrice / 2;
            }
            else
            {
                MSingleton<PlayerData>.Instance.helmets.Add(helmet.helmetName);
                MSingleton<PlayerData>.Instance.usedHelmet = helmet.helmetName;
            }

            if (MSingleton<PlayerData>.Instance.suitsDictionary.ContainsKey(suit.suitName))
            {
                coins += suit.coinPrice / 2;
            }
            else
            {
                MSingleton<PlayerData>.Instance.suitsDictionary.Add(suit.suitName, 0);
                MSingleton<PlayerData>.Instance.usedSuit = suit.suitName;
            }

            MSingleton<PlayerData>.Instance.Coins += coins;
            MSingleton<PlayerData>.Instance.SuperCoins += 500;
            MSingleton<PlayerData>.Instance.Save();


            // Pops this view first, then pushes the hint window.
            MSingleton<ContextManager>.Instance.Pop();
            MSingleton<ContextManager>.Instance.Push(new HintWindowContext(
            "Thanks!",
            "Enjoy the game.",
            false,
            () =>
            {

            }));
        }
    }

    /// <summary>
    /// Sets the price label and texture and logs a show event. An offer state other than first or
    /// second leaves the panel unchanged.
    /// </summary>
    void UpdateSpecialSell()
    {
        if(MSingleton<SpecialSell>.Instance.currentSpecialSell==SpecialSellType.First)
        {
            MSingleton<FlurryAnalysis>.Instance.ShowLTOEvent("gift 01");
            label_buybtn.text = "[b][i]Now Just $ 4.99";
            texture_specialsell.mainTexture = Resources.Load("Gifts/Giftpack1", typeof(Texture)) as Texture;
        }
        else if(MSingleton<SpecialSell>.Instance.currentSpecialSell==SpecialSellType.Second)
        {
            MSingleton<FlurryAnalysis>.Instance.ShowLTOEvent("gift 02");
            label_buybtn.text = "[b][i]Now Just $ 19.99";
            texture_specialsell.mainTexture = Resources.Load("Gifts/Giftpack2", typeof(Texture)) as Texture;
        }
    }
    /// <summary>
    /// Logs the furthest level reached at purchase time. It walks each level list from its last
    /// entry back and reports the first name found in the player's levels dictionary, trying
    /// volcano, then snow mountain, then green mountain, and stops at the first hit. The volcano
    /// event is sent as giftid--levelName; the other two send the level name alone. If no list has
    /// a match, nothing is logged.
    /// </summary>
    void LevelProgressFlurryEvent(string giftid)
    {
        // The list is copied before Reverse so the asset's own list keeps its order.
        var volcano = new List<Level>(MSingleton<PlayerSelectedInfo>.Instance.LevelDataAsset.levelList_Volcano);
        volcano.Reverse();

        for (int i = 0; i < volcano.Count; i++)
        {
            if (MSingleton<PlayerData>.Instance.levelsDictionary.ContainsKey(volcano[i].levelName))
            {
                MSingleton<FlurryAnalysis>.Instance.LTOLevelEvent(giftid + "--" + volcano[i].levelName);
                return;
            }
        }

        var snowMountain = new List<Level>(MSingleton<PlayerSelectedInfo>.Instance.LevelDataAsset.levelList_SnowMountain);
        snowMountain.Reverse();
        for (int i = 0; i < snowMountain.Count; i++)
        {
            if (MSingleton<PlayerData>.Instance.levelsDictionary.ContainsKey(snowMountain[i].levelName))
            {
                MSingleton<FlurryAnalysis>.Instance.LTOLevelEvent(snowMountain[i].levelName);
                return;
            }
        }

        var greenMountain = new List<Level>(MSingleton<PlayerSelectedInfo>.Instance.LevelDataAsset.levelList_GreenMountain);
        greenMountain.Reverse();
        for (int i = 0; i < greenMountain.Count; i++)
        {
            if (MSingleton<PlayerData>.Instance.levelsDictionary.ContainsKey(greenMountain[i].levelName))
            {
                MSingleton<FlurryAnalysis>.Instance.LTOLevelEvent(greenMountain[i].levelName);
                return;
            }
        }

    }


}
