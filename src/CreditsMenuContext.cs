/// <summary>
/// Context with no extra data, tagged with UIType.Credits.
/// </summary>
public class CreditsMenuContext : QuavaVan.BaseContext 
{
	public CreditsMenuContext() : base (QuavaVan.UIType.Credits) 
	{
	}
}
