/*
 * Pause-menu context that holds the GameSceneManager given to its constructor.
 */
using UnityEngine;
using QuavaVan;

public class PauseMenuContext : BaseContext 
{
	public GameSceneManager gameSceneManager;
	public PauseMenuContext(GameSceneManager gsm):base(UIType.PauseMenu)
	{
		gameSceneManager = gsm;
	}
}
