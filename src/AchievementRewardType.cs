/// <summary>
/// Achievement reward kinds: Coin is first and so the default value.
/// </summary>
public enum AchievementRewardType
{
	Coin,
	SuperCoin
}
