/// <summary>
/// The starting view of the select scene, with Suit first and so the default value.
/// </summary>
public enum SelectSceneStartView
{
	Suit,
	Terrain,
	Level
}
