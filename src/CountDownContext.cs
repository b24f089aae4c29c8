/*
 * Carries the GameSceneManager that CountDownView reads when the countdown intro starts.
 */
using UnityEngine;
using DG.Tweening;
using QuavaVan;

public class CountDownContext : BaseContext 
{
	public GameSceneManager gameSceneManager;
	
	public CountDownContext(GameSceneManager gsm) : base (UIType.CountDown) 
	{
		gameSceneManager = gsm;
	}
}
