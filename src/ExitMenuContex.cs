/// <summary>
/// Context with no extra data, tagged with UIType.Exit.
/// </summary>
public class ExitMenuContex : QuavaVan.BaseContext 
{
	public ExitMenuContex() : base (QuavaVan.UIType.Exit) 
	{
	}
}
