/*
 * On start, places the camera at the first waypoint, then tweens its position and rotation
 * together toward the second over 1000 seconds. The tween loops forever and needs at least two
 * waypoints.
 */
using UnityEngine;
using DG.Tweening;


public class StartSceneCamera : MonoBehaviour 
{


	public Transform[] waypoints;

	void Start ()
	{
        transform.position = waypoints[0].position;
        transform.rotation = waypoints[0].rotation;

		var seq = DOTween.Sequence();
		seq.Append(transform.DOMove(waypoints[1].position, 1000f));
		// Join runs the rotation alongside the move instead of after it.
		seq.Join(transform.DORotateQuaternion(waypoints[1].rotation, 1000f));
		// A loop count of −1 makes DOTween repeat indefinitely.
		seq.SetLoops(-1);

	}

}
