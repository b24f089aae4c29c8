using System;
using UnityEngine;

/// <summary>
/// Scales a transform uniformly so that a layout made for the 480x800 design fits the screen,
/// measured in UI units as BaseView measures it.
/// </summary>
public class UIAjust : MonoBehaviour
{
	private const float designWidth = 480f;

	private const float designHeight = 800f;

	public void SetScreenSize(Transform target)
	{
		float unitsPerPixel = (float)GameObject.Find("UI Root").GetComponent<UIRoot>().activeHeight / Screen.height;
		float scale = Math.Min(Screen.width * unitsPerPixel / designWidth, Screen.height * unitsPerPixel / designHeight);
		target.localScale = target.localScale * scale;
	}
}
