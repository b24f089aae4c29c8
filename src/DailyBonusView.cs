/*
 * Shows a seven-day reward strip. Init reads the day index from Platform and paints each tile as
 * past, today or upcoming, switching off the collider of every tile except today's. Clicking
 * today's tile records the claim with Platform and grants coins, the day-2 helmet or the day-7
 * suit, paying half the item's coin price instead when it is already owned. It then saves
 * PlayerData and greys the tile. Set2and7Bonus keeps the day-2 and day-7 icons and labels in step
 * with what is owned.
 */
using System;
using UnityEngine;
using DG.Tweening;
using QuavaVan;

    public class DailyBonusView : BaseView
    {
		public Transform dailyBonusWindow;
		public Transform btn_Close;
		public Transform[] buttonBonus;

		GameObject[] lightArray;

	    /// <summary>
	    /// These names must match the literals tested in ChangeButtonSpriteName, which picks
	    /// collider state and label colour from them.
	    /// </summary>
	    private string bgYesterday = "7days_frame1";
		private string bgToday = "7days_frame2";
		private string bgTomorrow = "7days_frame3";

		private string day2Bonus1 = "Helmet_03_01";
		private int day2Bonus2 = 200;
		private string day7Bonus = "Suit_04_01";
		private int day7Bonus2 = 400;

	    /// <summary>
	    /// buttonBonus needs at least this many entries; index i is day i+1, and the click switch
	    /// expects button names "1" to "7".
	    /// </summary>
	    private const int BONUS_ITEM_COUNT = 7;
    	bool canClose = false;
		/// <summary>
		/// Zero-based day from Platform.GetBonusCount, reduced mod 7 in Init; -1 leaves every tile
		/// unclickable.
		/// </summary>
		int bonusIndex;

        public override void OnEnter(BaseContext context)
        {
            base.OnEnter(context);
        	MSingleton<PlayerSelectedInfo>.Instance.dailyBonusShowed = true;
            gameObject.SetActive(true);

            canClose = false;

            // Starts one screen width to the left. SetUpdate(true) lets the slide run even when
            // Time.timeScale is 0.
            dailyBonusWindow.localPosition = new Vector3(-Screen.width,0,0);
            dailyBonusWindow.DOLocalMoveX(0,0.5f).SetEase(Ease.OutBack).SetUpdate(true).
                OnComplete(()=>{ canClose = true; });

			lightArray = new GameObject[BONUS_ITEM_COUNT];
			for(int i=0;i < BONUS_ITEM_COUNT;i++)
			{
				// UIEventListener.Get attaches a listener if the button lacks one. The handler is
				// assigned rather than added, so re-entering doesn't stack it.
				UIEventListener.Get(buttonBonus[i].gameObject).onClick = OnBonusBtnClick;
				Transform lightTransform = buttonBonus[i].Find("light");
				if(lightTransform != null)
				{
					lightArray[i] = lightTransform.gameObject;
				}
			}
            Init();
			Set2and7Bonus();
        }

        public override void OnExit(BaseContext context)
        {
            base.OnExit(context);
            gameObject.SetActive(false);
        }

		public void OnBonusBtnClick(GameObject go)
		{
			Debug.Log("click---"+go.name);
			AudioManager.Instance.PlayBtnClick();
			// Throws FormatException if the clicked object's name isn't a number.
			int btnId = System.Convert.ToInt32(go.name);
			if(btnId >= 0 && btnId <= buttonBonus.Length && bonusIndex >= 0)
			{
				// Turns off the listener on today's tile; because Init leaves only that tile with
				// a collider, it is the tile that can be clicked.
				buttonBonus[bonusIndex%BONUS_ITEM_COUNT].GetComponent<UIEventListener>().enabled = false;
				Platform.SetBonusCount();
				switch (go.name)
				{
				    case "1":
						MSingleton<PlayerData>.Instance.Coins += 1000;
					break;
				    case "2":
						// Day 2 is the second helmet in the database. If it is owned, the player
						// gets half its coin price instead; for example, a price of 999 pays 499
						// by integer division.
						Helmet helmet = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.helmetDatabase[1];
						if(MSingleton<PlayerData>.Instance.helmets.Contains(helmet.helmetName))
						{
							MSingleton<PlayerData>.Instance.Coins += helmet.coinPrice/2;
						}
						else
						{
							MSingleton<PlayerData>.Instance.helmets.Add(helmet.helmetName);
						}
						// Refreshes the tiles so day 2 now shows the coin amount, since the helmet
						// is owned.
						Set2and7Bonus();
					break;
				    case "3":
						MSingleton<PlayerData>.Instance.Coins += 1500;
					break;
				    case "4":
					MSingleton<PlayerData>.Instance.Coins += 3000;
					break;
				    case "5":
					MSingleton<PlayerData>.Instance.Coins += 5000;
					break;
				    case "6":
					MSingleton<PlayerData>.Instance.Coins += 8000;
					break;
				    case "7":
					Debug.Log("day 7");
						Suit suit = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.suitDatabase[3];
						if(MSingleton<PlayerData>.Instance.suitsDictionary.ContainsKey(suit.suitName))
						{
							MSingleton<PlayerData>.Instance.Coins += suit.coinPrice/2;
						}
						else
						{
							// New suit entries start with value 0.
							MSingleton<PlayerData>.Instance.suitsDictionary.Add(suit.suitName,0);
						}
						Set2and7Bonus();
					break;
				    default:
					break;
				}
				// Saved after every claim that passes the check, before analytics and greying the
				// tile.
				MSingleton<PlayerData>.Instance.Save();
				MSingleton<FlurryAnalysis>.Instance.DailyBonusClickEvent("day"+go.name);

				go.GetComponent<BoxCollider>().enabled = false;
				ChangeButtonSpriteName(go,bgYesterday);
				go.transform.Find("light").gameObject.SetActive(false);
			}
		}

        public void Init()
        {
			bonusIndex = Platform.GetBonusCount();
			Debug.Log("---bonus dialog init: "+bonusIndex);
			// Nothing to claim today. For example, an already-got count of 9 gives 9 % 7 = 2, so
			// tiles 0 to 2 show the past frame and tiles 3 to 6 the upcoming one, with every light
			// off.
			if(bonusIndex == -1)
			{
				int index = Platform.GetBonusAlreadyGot();
				index%=BONUS_ITEM_COUNT;
				for(int i=0;i < BONUS_ITEM_COUNT;i++)
				{
					if(i <= index)
						ChangeButtonSpriteName(buttonBonus[i].gameObject,bgYesterday);
					else
						ChangeButtonSpriteName(buttonBonus[i].gameObject,bgTomorrow);
					NGUITools.SetActive(lightArray[i],false);
				}
				return;
			}
			// For example, a count of 10 gives index 3, so tile 3 is today with its light on,
			// tiles 0 to 2 are past and tiles 4 to 6 are upcoming.
			bonusIndex%=BONUS_ITEM_COUNT;
			if(bonusIndex >= 0&& bonusIndex < BONUS_ITEM_COUNT)
			{
				ChangeButtonSpriteName(buttonBonus[bonusIndex].gameObject,bgToday);
				NGUITools.SetActive(lightArray[bonusIndex],true);
			}
			for(int i=0;i < BONUS_ITEM_COUNT;i++)
			{
				if(i == bonusIndex)
				{
					continue;
				}
				if(i < bonusIndex)
				{
					ChangeButtonSpriteName(buttonBonus[i].gameObject,bgYesterday);
				}
				else
				{
					ChangeButtonSpriteName(buttonBonus[i].gameObject,bgTomorrow);
				}
				NGUITools.SetActive(lightArray[i],false);
			}
        }

		public static void ChangeSpriteName(GameObject go,string spriteName)
		{
			if (go == null) 
				return;
			UISprite sprite = go.GetComponent<UISprite>();
			if (sprite == null) 
				return;
			sprite.spriteName = spriteName;
			sprite.MakePixelPerfect();
		}

		/// <summary>
		/// The past and upcoming frames disable the tile's collider; today's frame leaves it as it
		/// is. Every UIButton state sprite gets the same name, so hovering or pressing keeps the
		/// frame unchanged. The tile needs a "count" child.
		/// </summary>
		public static void ChangeButtonSpriteName(GameObject go,string spriteName)
		{
			UIWidget lbl = go.transform.Find("count").GetComponent<UIWidget>();
			if(spriteName == "7days_frame1")
			{
				go.GetComponent<BoxCollider>().enabled = false;
				lbl.color = new Color(68/255f,87/255f,120/255f);
			}
			else if(spriteName == "7days_frame2")
			{
				lbl.color = Color.white;
			}
			else if(spriteName == "7days_frame3")
			{
				go.GetComponent<BoxCollider>().enabled = false;
				lbl.color = new Color(98/255f,227/255f,1f);
			}
			
			ChangeSpriteName(go,spriteName);
			UIButton btn = go.GetComponent<UIButton>();
			if (btn == null) 
				return;
			btn.normalSprite = spriteName;
			btn.disabledSprite = spriteName;
			btn.pressedSprite= spriteName;
			btn.hoverSprite = spriteName;
		}

		/// <summary>
		/// Needs an "image" child on tile 1 and "image_coin" and "image_suit" children on tile 6.
		/// Once the item is owned, the label shows half its coin price, the same amount a click
		/// would pay.
		/// </summary>
		void Set2and7Bonus()
		{
			//set day2 bonus icon
			UISprite day2Icon = buttonBonus[1].Find("image").GetComponent<UISprite>();
			UIWidget day2Count = buttonBonus[1].transform.Find("count").GetComponent<UIWidget>();
			
			Helmet helmet = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.helmetDatabase[1];
			if(MSingleton<PlayerData>.Instance.helmets.Contains(helmet.helmetName))
			{
				day2Icon.spriteName = "Gold1";
				day2Count.gameObject.SetActive(true);
				day2Count.GetComponent<UILabel>().text = "[b][i]X "+helmet.coinPrice/2;
			}
			else 
			{
				day2Icon.spriteName = "7days_helmet";
				day2Count.gameObject.SetActive(false);
			}
			day2Icon.MakePixelPerfect();


			//set day7 bonus icon
			UISprite day7CoinIcon = buttonBonus[6].Find("image_coin").GetComponent<UISprite>();
			UISprite day7SuitIcon = buttonBonus[6].Find("image_suit").GetComponent<UISprite>();
			UIWidget day7Count = buttonBonus[6].transform.Find("count").GetComponent<UIWidget>();
			Suit suit = MSingleton<PlayerSelectedInfo>.Instance.CharacterDataBaseAsset.suitDatabase[3];
			if(MSingleton<PlayerData>.Instance.suitsDictionary.ContainsKey(suit.suitName))
			{
				day7CoinIcon.gameObject.SetActive(true);
				day7SuitIcon.gameObject.SetActive(false);
				day7Count.gameObject.SetActive(true);
				day7Count.GetComponent<UILabel>().text = "[b][i]X "+suit.coinPrice/2;
			}
			else 
			{
				day7CoinIcon.gameObject.SetActive(false);
				day7SuitIcon.gameObject.SetActive(true);
				day7Count.gameObject.SetActive(false);
			}
		}

        public void OnCloseBtnClick()
        {
            if(!canClose)
                return;
            AudioManager.Instance.PlayBtnClick();
            canClose = false;
            btn_Close.DOShakeScale(0.2f,0.3f, 10,90,true);
            // Slides back off-screen to the left; the context is popped only after the slide ends.
            dailyBonusWindow.DOLocalMoveX(-Screen.width,0.3f).SetUpdate(true).
                OnComplete(()=>MSingleton<ContextManager>.Instance.Pop());
        }
    }
