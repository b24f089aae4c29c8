/// <summary>
/// Special sale kinds, with None first and so the default value.
/// </summary>
public enum SpecialSellType
{
	None,
	First,
	Second
}
