/*
 * One achievement tier: the stat target to reach, plus the reward type and amount.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class AchievementLevel
{
	public int target;

	public AchievementRewardType rewardType;

	public int rewardNumber;
}
