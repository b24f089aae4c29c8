/*
 * Holds the GameSceneManager for the UIType.FailMenu view to read.
 */
using QuavaVan;
using UnityEngine;
public class FailMenuContext : BaseContext 
{
	public GameSceneManager gameSceneManager;
	
	public FailMenuContext(GameSceneManager gsm) : base (UIType.FailMenu) 
	{
		gameSceneManager = gsm;
	}
}
