/*
 * Turns this object about its own forward axis each frame, scaled by speed.
 */
using UnityEngine;

public class SkyBoxRotate : MonoBehaviour {
	public float speed = 1f;
	void Update () {
		transform.RotateAround(transform.forward, Time.deltaTime * speed);
	}
}
