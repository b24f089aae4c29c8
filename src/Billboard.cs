/*
 * Every frame, turns this object to face the camera tagged MainCamera.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
	private void Update()
	{
		base.transform.LookAt(Camera.main.transform);
	}
}
