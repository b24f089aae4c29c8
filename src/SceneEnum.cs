/// <summary>
/// StartScene comes first: it is the value SceneSwitcher.CurrScene holds before any change.
/// </summary>
public enum SceneEnum
{
	StartScene,
	Game_Volcano,
	Game_SnowMountain,
	Game_GreenMountain,
	SelectScene
}
