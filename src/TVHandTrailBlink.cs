using UnityEngine;

/// <summary>
/// Blinks the attached LineRenderer by flipping it on and off.
/// </summary>
public class TVHandTrailBlink : MonoBehaviour {

	private LineRenderer lr;

	// Use this for initialization
	void Start () {
		lr = this.GetComponent<LineRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
		// Flips every frame, so the trail is visible on every other frame.
		lr.enabled = !lr.enabled;
	}
}
