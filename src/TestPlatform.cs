using UnityEngine;

public class TestPlatform : MonoBehaviour {
	
	public void Update(){
		Debug.Log("==== "+Input.touchCount);
	}
	void OnGUI()
	{
		GUI.skin.button.fontSize = (int)(0.05f*Screen.height);
		Rect r1 = new Rect(0.1f*Screen.width, 0.05f*Screen.height, 0.8f*Screen.width, 0.1f*Screen.height);
		if (GUI.Button(r1, "Show FeatureView"))
		{
			Platform.ShowFeatureView();
		}
		Rect r2 = new Rect(0.1f*Screen.width, 0.05f*Screen.height+1.25f*r1.height, 0.8f*Screen.width, 0.1f*Screen.height);
		if (GUI.Button(r2, "Hide FeatureView"))
		{
			Platform.HideFeatureView();
		}
		Rect r3 = new Rect(0.1f*Screen.width, 0.05f*Screen.height+2.5f*r1.height, 0.8f*Screen.width, 0.1f*Screen.height);
		if (GUI.Button(r3, "Show FulllScreenView"))
		{
			Platform.ShowFullScreenSmall();
		}
		Rect r4 = new Rect(0.1f*Screen.width, 0.05f*Screen.height+3.75f*r1.height, 0.8f*Screen.width, 0.1f*Screen.height);
		if (GUI.Button(r4, "Hide FulllScreenView"))
		{
			Platform.HideFullScreenSmall();
		}
	}
}
