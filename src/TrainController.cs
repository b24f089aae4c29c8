using UnityEngine;

public class TrainController : MonoBehaviour {
	public Transform[] waypoints;

	/// <summary>
	/// In world units per second.
	/// </summary>
	private float speed = 97f; 

	// Use this for initialization
	void Start () {
		transform.position = waypoints[0].position;
	}
	
	// Update is called once per frame
	void Update () {	
		// Snaps back to the first waypoint within 1 unit of the second (squared distance at most
		// 1). It travels along its own right axis, which must point toward waypoints[1] or it
		// never arrives.
		if (Vector3.SqrMagnitude(transform.position - waypoints[1].position) <= 1f) {
			transform.position = waypoints[0].position;
		} else {
			transform.position = transform.position + transform.right * speed * Time.deltaTime;         
		}
	}
}
