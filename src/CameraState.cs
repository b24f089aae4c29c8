/// <summary>
/// Five camera states, with Normal first and so the default value.
/// </summary>
public enum CameraState
{
	Normal,
	Closeup,
	Death,
	Parachute,
	Helicopter
}
