using UnityEngine;

public class RingRotation : MonoBehaviour {
    public float rotateSpeed;

	// Update is called once per frame
	void Update () {
        // Spins about local Z at rotateSpeed degrees per second, independent of frame rate.
        transform.Rotate(Vector3.forward * Time.deltaTime * rotateSpeed);
	}
}
