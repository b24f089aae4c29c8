/// <summary>
/// Context with no extra data, tagged with UIType.DailyBonus.
/// </summary>
public class DailyBonusContex : QuavaVan.BaseContext
{
	public DailyBonusContex() : base (QuavaVan.UIType.DailyBonus)
	{
	}
}
