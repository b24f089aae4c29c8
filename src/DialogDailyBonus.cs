/*
 * Shows a seven-day row of coin rewards, highlights the one that can be claimed today and grants
 * it when that item is clicked. OnAwakeInit builds or reuses the seven item views and wires their
 * clicks. Every show then calls Init, which asks Platform for today's streak index and styles each
 * item as past, today or future. A click on today's item adds that day's coins through DoodlePref,
 * records the claim with Platform.SetBonusCount and closes the dialog; any other click just closes
 * it.
 */
using UnityEngine;
using Doodle;

public class DialogDailyBonus : Dialog, OnButtonClickListener
{
    private const int BONUS_ITEM_COUNT = 7;

    public Transform itemRoot;
    public GameObject buttonClose;
    public GameObject bonusItemPrefab;

    public Transform[] buttonBonus;
    private GameObject[] lightArray;

    /// <summary>
    /// Streak index from Platform.GetBonusCount, reduced modulo 7 by Init; -1 means nothing can be
    /// claimed now.
    /// </summary>
    private int bonusIndex;

    public string bgYesterday = "beijing2";
    public string bgToday = "beijing1";
    public string bgTomorrow = "beijing0";

    /// <summary>
    /// Coins per day, indexed by item position 0 to 6; its length must stay equal to
    /// BONUS_ITEM_COUNT.
    /// </summary>
    public static int[] dailyReward = new int[]{100, 125, 150, 175, 205, 235, 300};

    public override int Key()
    {
        return (int)GuiType.DIALOG_DAILY_BONUS;
    }

    public override void OnAwakeInit()
    {
        windowData.destroyAfterHide = true;
        GameHelper.InitButtonClickListener(buttonClose, 100, this);

        // Items are generated only when the inspector did not supply exactly seven, and generated
        // items also get a fresh lightArray.
        if (buttonBonus == null || buttonBonus.Length != BONUS_ITEM_COUNT)
        {
            buttonBonus = new Transform[BONUS_ITEM_COUNT];
            lightArray = new GameObject[BONUS_ITEM_COUNT];
            for (int i = 0; i < BONUS_ITEM_COUNT; i ++)
            {
                GameObject go = Instantiate(bonusItemPrefab) as GameObject;
                go.transform.parent = itemRoot;
                go.transform.localScale = Vector3.one;
                go.transform.localEulerAngles = Vector3.zero;
                // Integer division pairs items into rows: items 0 and 1 get y 180, 2 and 3 get 40,
                // 4 and 5 get -100, each at x -100 or 100, while item 6 gets y -240 and is centred
                // on its own.
                float y = 180 - 140 * (i / 2);
                if (i == 6)
                {
                    go.transform.localPosition = new Vector3(0, y, 0);
                }
                else
                {
                    go.transform.localPosition = new Vector3(i % 2 == 0 ? -100 : 100, y, 0);
                }

                buttonBonus[i] = go.transform;
            }
        }

        // Needed when seven buttons came from the inspector, because lightArray is only created in
        // the generating branch above.
        if (lightArray == null)
        {
            lightArray = new GameObject[BONUS_ITEM_COUNT];
        }

        for (int i = 0; i < BONUS_ITEM_COUNT; i ++)
        {
            buttonBonus[i].Find("count").GetComponent<UILabel>().text = "" + dailyReward[i];
            buttonBonus[i].Find("day/Label").GetComponent<UILabel>().text = "DAY  "+ (1 + i);
            ChangeSpriteName(buttonBonus[i].Find("image").gameObject, "jinbi" + (1 + i));
            // The click id is the item index, so OnButtonClick can compare it with bonusIndex; the
            // close button uses 100 to stay outside 0 to 6.
            GameHelper.InitButtonClickListener(buttonBonus[i].gameObject, i, this);
            Transform light = buttonBonus[i].Find("light");
            if (light != null)
            {
                lightArray[i] = light.gameObject;
            }
        }
    }

    public override void OnShowWindow(WindowCoreData data = null)
    {
        base.OnShowWindow(data);
        Init();
    }

    public void OnButtonClick(string buttonName, int buttonId)
    {
        // Turns away the close button and every item that is not today's; when bonusIndex is -1
        // every click lands here, so a second claim on the same day cannot be made.
        if (buttonId == 100 || buttonId != bonusIndex)
        {
            Dismiss();
            return;
        }
        if (buttonId >= 0 && buttonId < buttonBonus.Length && bonusIndex >= 0)
        {
            buttonBonus[bonusIndex % BONUS_ITEM_COUNT].GetComponent<UIButton>().enabled = false;
        	DoodlePref.Instance.AddCoins(dailyReward[bonusIndex % BONUS_ITEM_COUNT]);
            Platform.SetBonusCount();
            Dismiss();
        }
    }

    public void Init()
    {
        bonusIndex = Platform.GetBonusCount();
        Debug.Log("---bonus dialog init: " + bonusIndex);
        // Already claimed today or no server time: items up to the stored count are shown as past.
        // Example: a stored count of 9 gives 9 % 7 = 2, so items 0 to 2 use bgYesterday; a stored
        // -1 stays -1 in C#, so every item uses bgTomorrow.
        if (bonusIndex == -1)
        {
            int got = Platform.GetBonusAlreadyGot();
            got %= BONUS_ITEM_COUNT;
            for (int i = 0; i < BONUS_ITEM_COUNT; i ++)
            {
                ChangeButtonSpriteName(buttonBonus[i].gameObject, i <= got ? bgYesterday : bgTomorrow);
                NGUITools.SetActive(lightArray[i], false);
            }
            return;
        }
        // A streak longer than seven wraps around, so index 8 becomes 1, the second day.
        bonusIndex %= BONUS_ITEM_COUNT;
        if (bonusIndex >= 0 && bonusIndex < BONUS_ITEM_COUNT)
        {
            ChangeButtonSpriteName(buttonBonus[bonusIndex].gameObject, bgToday);
            NGUITools.SetActive(lightArray[bonusIndex], true);
        }
        for (int i = 0; i < BONUS_ITEM_COUNT; i ++)
        {
            if (i != bonusIndex)
            {
                ChangeButtonSpriteName(buttonBonus[i].gameObject, i < bonusIndex ? bgYesterday : bgTomorrow);
                NGUITools.SetActive(lightArray[i], false);
            }
        }
    }

    public static void ChangeSpriteName(GameObject go, string spriteName)
    {
        if (go == null)
        {
            return;
        }
        UISprite sp = go.GetComponent<UISprite>();
        if (sp == null)
        {
            return;
        }
        sp.spriteName = spriteName;
        sp.MakePixelPerfect();
    }

    public static void ChangeButtonSpriteName(GameObject go, string spriteName)
    {
        ChangeSpriteName(go, spriteName);
        UIButton bt = go.GetComponent<UIButton>();
        if (bt == null)
        {
            return;
        }
        // All four state sprites are set so that hovering, pressing or disabling the button does
        // not bring back its previous sprite.
        bt.normalSprite = bt.disabledSprite = bt.pressedSprite = bt.hoverSprite = spriteName;
    }
}
