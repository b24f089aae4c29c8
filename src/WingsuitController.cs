using UnityEngine;

/// <summary>
/// Flight model of the player and the wingmen. Move turns the inputs into forces and torques on the
/// Rigidbody: thrust from throttle and MaxEnginePower along the body, lift from the forward speed,
/// drag that grows with speed and with the air brakes, and pitch, yaw and roll torques.
/// </summary>
public class WingsuitController : MonoBehaviour
{
	/// <summary>
	/// Lift per squared unit of forward speed; the wingmen set it to 0 and hold height by pitch alone.
	/// </summary>
	public float m_Lift = 0.002f;

	public float m_PitchEffect = 1f;

	public float m_RollEffect = 1f;

	public float m_AerodynamicEffect = 0.02f;

	public float m_AirBrakesEffect = 3f;

	public float m_DragIncreaseFactor = 0.001f;

	private float m_YawEffect;

	private float m_OriginalDrag;

	public float MaxEnginePower { get; set; }

	/// <summary>
	/// Nose angle above the horizon, in radians; positive when the nose points down, as the
	/// wingmen compare it with the angle to their waypoint.
	/// </summary>
	public float PitchAngle { get; private set; }

	public float ForwardSpeed { get; private set; }

	public void Init(float maxNormalPower, float yawEffect)
	{
		MaxEnginePower = maxNormalPower;
		m_YawEffect = yawEffect;
		m_OriginalDrag = 0f;
	}

	public void Move(float roll, float pitch, float yaw, float throttle, bool airBrakes)
	{
		Vector3 forward = transform.forward;
		Vector3 flat = new Vector3(forward.x, 0f, forward.z);
		PitchAngle = flat.magnitude > 0f ? Mathf.Atan2(-forward.y, flat.magnitude) : 0f;
		ForwardSpeed = Mathf.Clamp(Vector3.Dot(rigidbody.velocity, forward), 0f, float.MaxValue);

		// Drag grows with speed; the air brakes multiply it.
		float drag = m_OriginalDrag + rigidbody.velocity.magnitude * m_DragIncreaseFactor;
		rigidbody.drag = airBrakes ? drag * m_AirBrakesEffect : drag;

		// The suit turns part of the velocity towards where the body points.
		if (rigidbody.velocity.magnitude > 0f)
		{
			Vector3 aligned = Vector3.Lerp(rigidbody.velocity, forward * rigidbody.velocity.magnitude, ForwardSpeed * m_AerodynamicEffect * Time.deltaTime);
			rigidbody.velocity = aligned;
		}

		rigidbody.AddForce(forward * throttle * MaxEnginePower);

		// Lift acts across the direction of travel, towards the body's up.
		Vector3 liftDirection = rigidbody.velocity.magnitude > 0f ? transform.up - rigidbody.velocity.normalized * Vector3.Dot(transform.up, rigidbody.velocity.normalized) : transform.up;
		rigidbody.AddForce(liftDirection.normalized * ForwardSpeed * ForwardSpeed * m_Lift);

		// Pitch turns about the body's right axis, yaw about the world's up, roll about forward.
		Vector3 torque = transform.right * -pitch * m_PitchEffect;
		torque = torque + Vector3.up * yaw * m_YawEffect * ForwardSpeed;
		torque = torque + forward * -roll * m_RollEffect;
		rigidbody.AddTorque(torque);
	}
}
