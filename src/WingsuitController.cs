using UnityEngine;

/// <summary>
/// Flight model of the player and the wingmen. Move turns the inputs into forces and torques on the
/// Rigidbody: the body is turned towards the pitch the pitch input asks for, at the turn rate the yaw
/// input asks for and to the bank the roll input asks for; the air turns the velocity towards the
/// nose; thrust comes from throttle and MaxEnginePower along the body, lift from the forward speed,
/// and drag grows with speed and with the air brakes.
/// </summary>
public class WingsuitController : MonoBehaviour
{
	/// <summary>
	/// Lift per squared unit of forward speed; the wingmen set it to 0 and hold height by pitch alone.
	/// </summary>
	public float m_Lift = 0.002f;

	/// <summary>
	/// Nose-down pitch, in radians, that the body holds with no pitch input; the wingmen's prefab sets
	/// 0.8 (see m_PitchEffect).
	/// </summary>
	public float m_GlidePitch = 0.2f;

	/// <summary>
	/// Radians of pitch that full pitch input raises (positive input) or lowers the nose by. The
	/// wingmen's prefab sets 0.6: their AI turns the waypoint's angle below the horizon, held to 28..80
	/// degrees, into pitch input 1..-1, which then holds the nose 0.2..1.4 rad (11..80 degrees) down,
	/// near the course's glide with air brakes while the waypoint is shallow, and near the waypoint's
	/// own angle with throttle when it is steep.
	/// </summary>
	public float m_PitchEffect = 0.1f;

	/// <summary>
	/// Bank, as the sine of its angle, per unit of roll input; the wingmen give their heading error in
	/// degrees.
	/// </summary>
	public float m_RollEffect = 0.005f;

	/// <summary>
	/// Share of the velocity turned towards the nose per second and per unit of speed.
	/// </summary>
	public float m_AerodynamicEffect = 0.08f;

	public float m_AirBrakesEffect = 3f;

	public float m_DragIncreaseFactor = 0.0005f;

	/// <summary>
	/// Turn rate, in radians per second, per radian between the body's pitch or bank and the wanted one.
	/// </summary>
	public float m_Stability = 2f;

	/// <summary>
	/// Torque per radian per second of turn rate still missing.
	/// </summary>
	public float m_Torque = 20f;

	private float m_YawEffect;

	/// <summary>
	/// Thrust at full throttle. The wingmen fly a course shallower than 28 degrees braking at throttle
	/// 0.1, so the normal powers their levels give are about ten times a suit's.
	/// </summary>
	public float MaxEnginePower { get; set; }

	/// <summary>
	/// Nose angle below the horizon, in radians; positive when the nose points down. The wingmen take
	/// away the waypoint's elevation above the nose, which leaves the waypoint's angle below the horizon.
	/// </summary>
	public float PitchAngle { get; private set; }

	public void Init(float maxNormalPower, float yawEffect)
	{
		MaxEnginePower = maxNormalPower;
		m_YawEffect = yawEffect;
	}

	/// <summary>
	/// Positive pitch raises the nose, positive yaw and roll turn and bank to the right. Yaw asks for
	/// yawEffect radians per second per unit of forward speed, so a faster flight turns faster.
	/// </summary>
	public void Move(float roll, float pitch, float yaw, float throttle, bool airBrakes)
	{
		Rigidbody body = rigidbody;
		Vector3 forward = transform.forward;
		Vector3 flat = new Vector3(forward.x, 0f, forward.z);
		PitchAngle = Mathf.Atan2(-forward.y, flat.magnitude);
		float speed = body.velocity.magnitude;
		float forwardSpeed = Mathf.Clamp(Vector3.Dot(body.velocity, forward), 0f, float.MaxValue);

		body.drag = speed * m_DragIncreaseFactor * (airBrakes ? m_AirBrakesEffect : 1f);

		if (speed > 0f)
		{
			// The suit turns the velocity towards where the body points.
			body.velocity = Vector3.Lerp(body.velocity, forward * speed, speed * m_AerodynamicEffect * Time.deltaTime);
			// Lift acts across the direction of travel, towards the body's up.
			Vector3 travel = body.velocity.normalized;
			Vector3 liftDirection = transform.up - travel * Vector3.Dot(transform.up, travel);
			body.AddForce(liftDirection.normalized * forwardSpeed * forwardSpeed * m_Lift);
		}
		body.AddForce(forward * throttle * MaxEnginePower);

		// The wanted turn: pitch about the body's right axis, yaw about the world's up, bank about the
		// nose; the torque makes up what the body lacks of it.
		float pitchRate = (m_GlidePitch - pitch * m_PitchEffect - PitchAngle) * m_Stability;
		float bankRate = -(roll * m_RollEffect + transform.right.y) * m_Stability;
		Vector3 wanted = transform.right * pitchRate + Vector3.up * yaw * m_YawEffect * forwardSpeed + forward * bankRate;
		body.AddTorque((wanted - body.angularVelocity) * m_Torque);
	}
}
