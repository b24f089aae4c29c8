/*
 * Animation event handlers for a jump. BeginJump plays the cloth sound, and JumpEvent stops the
 * airscrew sound and swaps the top UI context for a game HUD built around the scene's
 * GameSceneManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using QuavaVan;

public class AnimationEventController : MonoBehaviour 
{
	public Quaternion targetRotation{ private get; set;}
	
	public void JumpEvent()
	{
		AudioManager.Instance.StopAirscrew();
		
		GameSceneManager gsm = GameObject.Find("GameSceneManager").GetComponent<GameSceneManager>();

		MSingleton<ContextManager>.Instance.Pop();
		MSingleton<ContextManager>.Instance.Push(new GameHUDContext(gsm));
	}
	
	public void BeginJump()
	{
        AudioManager.Instance.PlayCloth();
	}

    IEnumerator ShowHUD() {
        // ShowHUD makes the same swap after a 0.3 second delay.
        yield return new WaitForSeconds(0.3f);
		GameSceneManager gsm = GameObject.Find("GameSceneManager").GetComponent<GameSceneManager>();
		MSingleton<ContextManager>.Instance.Pop();
		MSingleton<ContextManager>.Instance.Push(new GameHUDContext(gsm));
    }
}
