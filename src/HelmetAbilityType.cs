/// <summary>
/// Helmet ability kinds, with AddAccelerateDuration first and so the default value.
/// </summary>
public enum HelmetAbilityType
{
	AddAccelerateDuration,
	AddRemainTime,
	AddScore
}
