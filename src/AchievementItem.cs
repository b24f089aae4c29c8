/*
 * Fills one achievement row from player progress and pays out a tier reward when its button is
 * clicked. SetDisplay reads the shared PlayerData singleton: a bitmask of claimed tiers keyed by
 * achievement name, and one stat chosen by that name. SetStars compares the stat with each tier
 * target, colours the stars and returns how many tiers are met. From these SetDisplay picks one
 * tier index and stores it in displayAchievementIndex; the text, progress bar and reward icon show
 * that tier, and OnRewardBtnClick later claims it. A click sets the tier's bit, pays coins or
 * super coins, saves and calls SetDisplay again, so the row moves on.
 */
using DG.Tweening;
using QuavaVan;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class AchievementItem : MonoBehaviour
{
	public Achievement m_achievement;

	public UILabel lable_TaskName;

	public UILabel lable_TaskDescribe;

	public UILabel lable_TaskProgress;

	public UISprite[] sprite_Stars;

	public GameObject taskProgressBar;

	public UISprite sprite_currentProgress;

	public UISprite sprite_rewardType;

	public UILabel lable_rewardValue;

	public UIButton btn_Reward;

	private int displayAchievementIndex;

	public void SetDisplay(Achievement a)
	{
		this.m_achievement = a;
		this.lable_TaskName.text = "[b]" + a.name;
		// Bit i set means tier i was already claimed; the mask stays 0 when the player has no
		// entry for this achievement.
		int claimedMask = 0;
		if (MSingleton<PlayerData>.Instance.achievementsDictionary.ContainsKey(a.name))
		{
			claimedMask = MSingleton<PlayerData>.Instance.achievementsDictionary[a.name];
		}
		int reachedLevels = 0;
		int stat = 0;
		// Each known name maps to one PlayerData stat; any other name leaves stat and
		// reachedLevels at 0 and leaves the stars untouched.
		string achievementName = a.name;
		if (achievementName != null)
		{
			if (!(achievementName == "Wingsuit Lover"))
			{
				if (!(achievementName == "Acrobats Master"))
				{
					if (!(achievementName == "Extreme Fanatics"))
					{
						if (!(achievementName == "Star Collectors"))
						{
							if (!(achievementName == "Wingsuit Collectors"))
							{
								if (!(achievementName == "Helmet Collectors"))
								{
									if (!(achievementName == "Smoke Line Collectors"))
									{
										if (!(achievementName == "Perfect Wingsuit"))
										{
											if (achievementName == "Gold Tycoon")
											{
												stat = MSingleton<PlayerData>.Instance.Coins;
												reachedLevels = this.SetStars(a, stat);
											}
										}
										else
										{
											stat = MSingleton<PlayerData>.Instance.suitUpgradeTimes;
											reachedLevels = this.SetStars(a, stat);
										}
									}
									else
									{
										stat = MSingleton<PlayerData>.Instance.handTrails.Count;
										reachedLevels = this.SetStars(a, stat);
									}
								}
								else
								{
									stat = MSingleton<PlayerData>.Instance.helmets.Count;
									reachedLevels = this.SetStars(a, stat);
								}
							}
							else
							{
								stat = MSingleton<PlayerData>.Instance.suitsDictionary.Count;
								reachedLevels = this.SetStars(a, stat);
							}
						}
						else
						{
							stat = MSingleton<PlayerData>.Instance.starsNumber;
							reachedLevels = this.SetStars(a, stat);
						}
					}
					else
					{
						stat = MSingleton<PlayerData>.Instance.scoreInPickUpCollection;
						reachedLevels = this.SetStars(a, stat);
					}
				}
				else
				{
					stat = MSingleton<PlayerData>.Instance.passRingNumber;
					reachedLevels = this.SetStars(a, stat);
				}
			}
			else
			{
				stat = MSingleton<PlayerData>.Instance.flyTimes;
				reachedLevels = this.SetStars(a, stat);
			}
		}
		int claimableLevel = 0;
		// Ends with the highest reached tier whose bit is clear, as a 1-based number, or 0 when
		// every reached tier is claimed. Example: reachedLevels 3 with claimedMask 1 gives 3,
		// because tiers 1 and 2 are both unclaimed.
		for (int i = 0; i < reachedLevels; i++)
		{
			if ((claimedMask & (int)Mathf.Pow(2f, i)) == 0)
			{
				claimableLevel = i + 1;
			}
		}
		// With nothing to claim, the row shows the next unmet tier, clamped to index 2 so that
		// three met tiers still point at the last one: reachedLevels 2 with mask 3 shows index 2.
		// Otherwise it shows the claimable tier found above.
		this.displayAchievementIndex = 0;
		if (claimableLevel == 0)
		{
			this.displayAchievementIndex = Mathf.Clamp(reachedLevels, 0, 2);
		}
		else
		{
			this.displayAchievementIndex = Mathf.Clamp(claimableLevel - 1, 0, 2);
		}
		// describe is a format string whose {0} receives the target; the colour tags end the blue
		// text before the number and restart it after.
		this.lable_TaskDescribe.text = "[00b5fd]" + string.Format(a.describe, "[-]" + a.achievementLevelsArray[this.displayAchievementIndex].target + "[00b5fd]");
		// All three tiers are met and claimed, so the bar, button and progress label are hidden;
		// the else branch turns them back on, since an earlier call may have hidden them.
		if (reachedLevels == 3 && claimableLevel == 0)
		{
			this.taskProgressBar.SetActiveRecursively(false);
			this.btn_Reward.gameObject.SetActiveRecursively(false);
			this.lable_TaskProgress.gameObject.SetActiveRecursively(false);
		}
		else
		{
			if (!this.taskProgressBar.active)
			{
				this.taskProgressBar.SetActiveRecursively(true);
			}
			if (!this.btn_Reward.gameObject.active)
			{
				this.btn_Reward.gameObject.SetActiveRecursively(true);
			}
			if (!this.lable_TaskProgress.gameObject.active)
			{
				this.lable_TaskProgress.gameObject.SetActiveRecursively(true);
			}
			// A grey button with its collider off ignores clicks until some tier can be claimed.
			if (claimableLevel == 0)
			{
				this.btn_Reward.GetComponent<UISprite>().spriteName = "Button_gray";
				this.btn_Reward.collider.enabled = false;
			}
			else
			{
				this.btn_Reward.GetComponent<UISprite>().spriteName = "Button_Green2";
				this.btn_Reward.collider.enabled = true;
			}
			int levelTarget = a.achievementLevelsArray[this.displayAchievementIndex].target;
			// The stat is capped at the target, so a stat of 150 against a target of 100 shows
			// 100/100 and a full bar.
			int shownStat = Mathf.Clamp(stat, 0, levelTarget);
			this.lable_TaskProgress.text = "[b]" + string.Format("{0}/{1}", shownStat, levelTarget);
			float progress = 0f;
			// A zero target leaves the bar empty instead of dividing by zero.
			if (levelTarget > 0)
			{
				progress = (float)shownStat / levelTarget;
			}
			// The bar fills by scaling x from 0 to 1, while y stays at -1.
			this.sprite_currentProgress.transform.localScale = new Vector3(progress, -1f, 1f);
			if (a.achievementLevelsArray[this.displayAchievementIndex].rewardType == AchievementRewardType.SuperCoin)
			{
				this.sprite_rewardType.spriteName = "Icon_diamond";
			}
			else
			{
				this.sprite_rewardType.spriteName = "Icon_coin";
			}
			this.lable_rewardValue.text = "X" + a.achievementLevelsArray[this.displayAchievementIndex].rewardNumber;
		}
	}

	/// <summary>
	/// Checks every tier without stopping at the first miss, so the count is how many targets are
	/// at most stat. Star i mirrors tier i, so sprite_Stars needs at least as many entries as there
	/// are tiers.
	/// </summary>
	private int SetStars(Achievement a, int stat)
	{
		int reachedLevels = 0;
		for (int i = 0; i < a.achievementLevelsArray.Length; i++)
		{
			if (a.achievementLevelsArray[i].target <= stat)
			{
				reachedLevels++;
				this.sprite_Stars[i].spriteName = "Star_small_color";
			}
			else
			{
				this.sprite_Stars[i].spriteName = "Star_small_empty";
			}
		}
		return reachedLevels;
	}

	public void OnRewardBtnClick()
	{
		base.StartCoroutine(this.PlayRewardSound());
		ShortcutExtensions.DOShakeScale(this.btn_Reward.transform, 0.2f, 0.3f, 10, 90f, true);
		// Claims the tier picked by the last SetDisplay by adding its bit, 2 to the power of the
		// index (1, 2 or 4), to the stored mask, or creates the entry when there is none.
		if (MSingleton<PlayerData>.Instance.achievementsDictionary.ContainsKey(this.m_achievement.name))
		{
			MSingleton<PlayerData>.Instance.achievementsDictionary[this.m_achievement.name] += (int)Mathf.Pow(2f, this.displayAchievementIndex);
		}
		else
		{
			MSingleton<PlayerData>.Instance.AddAchievement(this.m_achievement.name, (int)Mathf.Pow(2f, this.displayAchievementIndex));
		}
		if (this.m_achievement.achievementLevelsArray[this.displayAchievementIndex].rewardType == AchievementRewardType.Coin)
		{
			MSingleton<PlayerData>.Instance.Coins += this.m_achievement.achievementLevelsArray[this.displayAchievementIndex].rewardNumber;
		}
		else
		{
			MSingleton<PlayerData>.Instance.SuperCoins += this.m_achievement.achievementLevelsArray[this.displayAchievementIndex].rewardNumber;
		}
		// Saves before the refresh so the new mask and balance are kept; SetDisplay then re-reads
		// them and may pick the next tier.
		MSingleton<PlayerData>.Instance.Save();
		this.SetDisplay(this.m_achievement);
	}

	/// <summary>
	/// Plays the reward sound and then the gold sound 0.2 seconds later, without blocking the click
	/// handler.
	/// </summary>
	private IEnumerator PlayRewardSound()
	{
		AudioManager.Instance.PlayReward();
		yield return new WaitForSeconds(0.2f);
		AudioManager.Instance.PlayGold();
	}
}
