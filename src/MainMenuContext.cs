/*
 * Carries the showFullScreenSmall flag into a main menu context.
 */
using UnityEngine;
using QuavaVan;

public class MainMenuContext : BaseContext {
	
	public bool showFullScreenSmall;
	public MainMenuContext (bool _showFullScreenSmall):base(UIType.MainMenu){
		this.showFullScreenSmall = _showFullScreenSmall;
	}
}
