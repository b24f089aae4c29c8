/*
 * Scales the first child with its distance from the player; Init must set the player before the
 * first Update.
 */
using UnityEngine;

public class WingmanScaleController : MonoBehaviour
{
	private float distance;

	private Transform target;

	public void Init(Transform player)
	{
		this.target = player;
	}

	private void Update()
	{
		this.distance = Vector3.Distance(base.transform.position, this.target.position);
		// Beyond 10 units the scale is 0.03×distance+0.7, so 1.0 at 10 and 3.7 at 100. Beyond 2000
		// it falls back to 1, and within 10 units the last scale is kept.
		if (this.distance > 10f)
		{
			base.transform.GetChild(0).localScale = (0.03f * this.distance + 0.7f) * Vector3.one;
		}
		if (this.distance > 2000f)
		{
			base.transform.GetChild(0).localScale = Vector3.one;
		}
	}
}
