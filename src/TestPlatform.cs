/*
 * Debug screen with four stacked buttons that show and hide the feature view and the small
 * full-screen ad through Platform; it also logs the touch count every frame.
 */
using UnityEngine;

public class TestPlatform : MonoBehaviour {
	
	public void Update(){
		Debug.Log("==== "+Input.touchCount);
	}
	void OnGUI()
	{
		GUI.skin.button.fontSize = (int)(0.05f*Screen.height);
		Rect showFeatureViewRect = new Rect(0.1f*Screen.width, 0.05f*Screen.height, 0.8f*Screen.width, 0.1f*Screen.height);
		if (GUI.Button(showFeatureViewRect, "Show FeatureView"))
		{
			Platform.ShowFeatureView();
		}
		// Each button is 10% of the screen height tall, and the next starts 1.25 button heights
		// lower, leaving a gap of a quarter height, 2.5% of the screen, between buttons.
		Rect hideFeatureViewRect = new Rect(0.1f*Screen.width, 0.05f*Screen.height+1.25f*showFeatureViewRect.height, 0.8f*Screen.width, 0.1f*Screen.height);
		if (GUI.Button(hideFeatureViewRect, "Hide FeatureView"))
		{
			Platform.HideFeatureView();
		}
		Rect showFullScreenRect = new Rect(0.1f*Screen.width, 0.05f*Screen.height+2.5f*showFeatureViewRect.height, 0.8f*Screen.width, 0.1f*Screen.height);
		if (GUI.Button(showFullScreenRect, "Show FulllScreenView"))
		{
			Platform.ShowFullScreenSmall();
		}
		Rect hideFullScreenRect = new Rect(0.1f*Screen.width, 0.05f*Screen.height+3.75f*showFeatureViewRect.height, 0.8f*Screen.width, 0.1f*Screen.height);
		if (GUI.Button(hideFullScreenRect, "Hide FulllScreenView"))
		{
			Platform.HideFullScreenSmall();
		}
	}
}
