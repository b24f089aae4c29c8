/*
 * Flies a computer wingman along a waypoint list. Each physics step it turns the target point into
 * roll, pitch, yaw, throttle and airbrake inputs for WingsuitController. RestWingmanAI must run
 * first: it places the body at the spawn point, sets the first target, makes the ragdoll parts
 * kinematic with disabled triggers, and hands the powers to the suit. FixedUpdate then moves
 * through the waypoints and switches the wingman off after the last one. OnFinish records a player
 * timer as this wingman's time; OnEliminate, or the delayed Deactive, hides the object.
 */
using System.Collections.Generic;
using UnityEngine;

public class WingmanAIController : BaseController
{
	private int m_targetWaypointIndex;

	private bool m_airBrakes;

	private float m_yawInput;

	private float m_rollInput;

	private float m_pitchInput;

	private float m_throttleInput;

	private Level m_curLevel;

	private Transform m_player;

	private Vector3 m_targetWaypoint;

	private List<Vector3> m_waypoints;

	private CharAnimCtrl charAnimCtrl;

	private WingsuitController m_wingsuitController;

	private float minDistanceToNextWaypoint = 30f;

	private float maxDivingPower = 20f;

	private float maxNormalPower = 10f;

	/// <summary>
	/// Prepares this wingman for a run. waypoints needs at least one point, because index 0 is read
	/// at once.
	/// </summary>
	public void RestWingmanAI(List<Vector3> waypoints, LevelItemPoint spawnPoint, Transform player, Transform[] checkpoints, Level level, float mNormalPower, float mDivingPower)
	{
		this._checkpoints = checkpoints;
		this.ReachDestination = false;
		base.transform.position = spawnPoint.position;
		base.transform.rotation = spawnPoint.rotation;
		this.m_waypoints = waypoints;
		this.m_targetWaypointIndex = 0;
		this.m_targetWaypoint = this.m_waypoints[this.m_targetWaypointIndex];
		this.charAnimCtrl = base.GetComponent<CharAnimCtrl>();
		base.GetComponent<DontGoThroughThings>().Init();
		this.InitAIPhysics();
		this.m_player = player;
		base.GetComponent<WingmanScaleController>().Init(player);
		// timeCost stays -1 until OnFinish stores a time.
		this.timeCost = -1f;
		this.m_wingsuitController = base.GetComponent<WingsuitController>();
		this.maxDivingPower = mDivingPower;
		this.maxNormalPower = mNormalPower;
		this.m_wingsuitController.Init(mNormalPower, 0.005f);
		base.rigidbody.useGravity = true;
		this.m_wingsuitController.m_Lift = 0f;
		this.m_curLevel = level;
		// Both paths must exist under the first child, or Find returns null and the chained
		// GetChild throws; the first child of each holder is switched on.
		base.transform.GetChild(0).Find("Bip001/Bip001 Pelvis/Bip001 L Thigh/Bip001 L Calf/Bip001 L Foot/FootTrailHolder").GetChild(0).gameObject.SetActive(true);
		base.transform.GetChild(0).Find("Bip001/Bip001 Pelvis/Bip001 R Thigh/Bip001 R Calf/Bip001 R Foot/FootTrailHolder").GetChild(0).gameObject.SetActive(true);
	}

	private void FixedUpdate()
	{
		float distance = Vector3.Distance(base.transform.position, this.m_targetWaypoint);
		// The target counts as passed once it is within 30 units or more than 70 degrees off the
		// nose, so a missed point behind the wingman does not make it turn back.
		if (distance <= this.minDistanceToNextWaypoint || Vector3.Angle(base.transform.forward, this.m_targetWaypoint - base.transform.position) > 70f)
		{
			// At the last point the wingman is switched off, and the index is never advanced past
			// the end.
			if (this.m_targetWaypointIndex == this.m_waypoints.Count - 1)
			{
				base.enabled = false;
				base.gameObject.SetActive(false);
			}
			if (this.m_targetWaypointIndex < this.m_waypoints.Count - 1)
			{
				this.m_targetWaypointIndex++;
				this.m_targetWaypoint = this.m_waypoints[this.m_targetWaypointIndex];
			}
		}
		Debug.DrawLine(base.transform.position, this.m_targetWaypoint, Color.cyan);
		Vector3 localTarget = base.transform.InverseTransformPoint(this.m_targetWaypoint);
		// This is the heading error in degrees, positive when the target lies to the local right.
		float headingError = Mathf.Atan2(localTarget.x, localTarget.z) * Mathf.Rad2Deg;
		// Current pitch in degrees minus the target's elevation angle; the clamp keeps it between
		// 28 and 80, and 54 splits gliding from diving.
		float pitchCommand = this.m_wingsuitController.PitchAngle * Mathf.Rad2Deg - Mathf.Atan2(localTarget.y, localTarget.z) * Mathf.Rad2Deg;
		pitchCommand = Mathf.Clamp(pitchCommand, 28f, 80f);
		// At 54 or below, the pitch input rises from 0 at 54 to 1 at 28 (41 gives 0.5), with
		// airbrakes on, throttle at 0.1 and the normal power cap.
		if (pitchCommand <= 54f)
		{
			this.m_pitchInput = Mathf.InverseLerp(54f, 28f, pitchCommand);
			this.m_airBrakes = true;
			this.m_throttleInput = 0.1f;
			this.m_wingsuitController.MaxEnginePower = this.maxNormalPower;
		}
		else
		{
			// Above 54, the pitch input falls from 0 to -1 at 80, with no airbrakes and the diving
			// power cap. Throttle is five times the input's size, capped at 1, so 60 gives about
			// -0.23 and full throttle.
			this.m_pitchInput = -Mathf.InverseLerp(54f, 80f, pitchCommand);
			this.m_airBrakes = false;
			this.m_throttleInput = Mathf.Clamp(Mathf.Abs(this.m_pitchInput) * 5f, 0f, 1f);
			this.m_wingsuitController.MaxEnginePower = this.maxDivingPower;
		}
		// Yaw and roll both get the raw heading error in degrees, with no scaling in this method.
		this.m_yawInput = headingError;
		this.m_rollInput = headingError;
		this.m_wingsuitController.Move(this.m_rollInput, this.m_pitchInput, this.m_yawInput, this.m_throttleInput, this.m_airBrakes);
		this.charAnimCtrl.SetPoseVariable(this.m_yawInput, this.m_pitchInput);
	}

	private void InitAIPhysics()
	{
		// Layer 14 is set on the root only. The loops below then make every rigidbody under the
		// first child kinematic and every collider a disabled trigger, inactive ones included.
		base.transform.gameObject.layer = 14;
		Rigidbody[] bodies = base.transform.GetChild(0).GetComponentsInChildren<Rigidbody>(true);
		for (int i = 0; i < bodies.Length; i++)
		{
			bodies[i].isKinematic = true;
			bodies[i].drag = 0.3f;
		}
		Collider[] colliders = base.transform.GetChild(0).GetComponentsInChildren<Collider>(true);
		for (int j = 0; j < colliders.Length; j++)
		{
			colliders[j].isTrigger = true;
			colliders[j].enabled = false;
		}
		base.transform.GetChild(0).GetComponent<Animation>().enabled = true;
	}

	public override void OnEliminate()
	{
		base.OnEliminate();
		base.gameObject.SetActive(false);
	}

	public override void OnFinish()
	{
		base.OnFinish();
		// Eliminate and TimeLimited levels read the player's assistantTimer; every other level
		// type reads Timer.
		if (this.m_curLevel.levelType == LevelType.Eliminate || this.m_curLevel.levelType == LevelType.TimeLimited)
		{
			this.timeCost = this.m_player.GetComponent<PlayerController>().assistantTimer;
		}
		else
		{
			this.timeCost = this.m_player.GetComponent<PlayerController>().Timer;
		}
		// Invoke finds the method by its name, so this string must match Deactive.
		base.Invoke("Deactive", 2f);
	}

	private void Deactive()
	{
		base.gameObject.SetActive(false);
	}
}
