/// <summary>
/// Level condition kinds, with FinishTheGame first and so the default value.
/// </summary>
public enum ConditionType
{
	FinishTheGame,
	GetXplace,
	LowFlyXs,
	ThroughXCircle,
	GetXScore,
	FinishInXs
}
