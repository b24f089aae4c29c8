/// <summary>
/// Four level types, with Rank first and so the default value.
/// </summary>
public enum LevelType
{
	Rank,
	PickUpCollection,
	Eliminate,
	TimeLimited
}
