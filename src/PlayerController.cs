/*
 * Flies the player's wingsuit character each physics step. It reads joystick or accelerometer
 * input, turns it into pitch, yaw, throttle and air-brake values for WingsuitController, and
 * advances a timer whose meaning depends on the level type. RestPlayer must run before a
 * controlled FixedUpdate, because it sets m_curLevel, the component references, the suit's engine
 * powers and the starting Timer. Hitting an Obstacle before finishing switches to the ragdoll and
 * shows the fail menu two seconds later. Finishing opens a parachute, after which FixedUpdate
 * holds speed at 10 and sways the model until landing.
 */
using UnityEngine;
using System;
using System.Collections;
using DG.Tweening;
using QuavaVan;

public class PlayerController : BaseController {

	public event Action<float> OnTimerChange;
	public event Action<float> OnHeightChangeEvent;
	public event Action<float> OnSpeedChangeEvent;
	public event Action EliminatedEvent;
	public event Action<float> OnGFHeightChange;
	/// <summary>
	/// Read in OnFinish for PickUpCollection levels; with several handlers subscribed, the
	/// multicast call returns the last handler's result.
	/// </summary>
	public event Func<int> GetScore;

	private Level m_curLevel;
	private bool m_airBrakes;
	private bool isSpeedUp = false;
	public bool useParachute = false;
	private float m_timer = 0;
	private float m_speed;
	private float m_height;
	private float m_previousHeight;
	private float m_yawInput;
	private float m_rollInput;
	private float m_pitchInput;
	private float m_throttleInput;
	private float m_verticalInput;
	private float m_horizontalInput;
	/// <summary>
	/// Either 1 or -1, set by SetVerticalAxisOption and multiplied into the joystick's vertical
	/// axis.
	/// </summary>
	private int m_yAxis;
	private Vector3 m_previousVelocity;

	private CharAnimCtrl m_charAnimCtrl;
	private WingsuitController m_wingsuitController;
	private FollowTrackingCamera m_followTrackingCamera;

	public float VerticalInput {
		get { return m_verticalInput; }
	}

	/// <summary>
	/// The change event fires only for values of zero or more, so a countdown that overshoots below
	/// zero by part of a frame is not reported.
	/// </summary>
	public float Timer{
		get { return m_timer; }
		set {
			m_timer = value;
			if (OnTimerChange != null && m_timer >= 0)
				OnTimerChange(m_timer);
		}
	}

	public float Height {
		get { return m_height; }
		set {
			m_height = value;
			if (OnHeightChangeEvent != null)
				OnHeightChangeEvent(m_height);
		}
	}

	public float Speed {
		get {
			return m_speed;
		}
		set {
			m_speed = value;
			if(OnSpeedChangeEvent != null)
				OnSpeedChangeEvent(m_speed);
		}
	}
	

	[Header("Condition Statistics")]
	public bool death = false;
	public bool controlled = false;
	public int speedUpTimes = 0;
	public int score = 0;
	/// <summary>
	/// Time below this height above ground is added to groundFlightDuration.
	/// </summary>
	public float groundFlightHeight = 160.0f;
	public float groundFlightDuration = 0.0f;
	private bool playShotHeavy = false;
	private bool playBreath = false;
	public int ringNumbers = 0;

	[Header("Player Statistics")]
	public Vector3 acceleration;
	public Vector3 angularVelocity;
	public float angularSpeed;
	public float assistantTimer = 0;
	/// <summary>
	/// Both power defaults are overwritten from the selected suit's attributes in RestPlayer.
	/// </summary>
	private float maxDivingPower = 20.0f;
	private float maxNormalPower = 10.0f;

	[Header("Values")]
	private float parachuteVar = 0;
	/// <summary>
	/// Parachute sway in degrees, reduced by one per second, so a swing starting at 15 dies out
	/// after about 15 seconds.
	/// </summary>
	private float parachuteAmplitude = 15.0f;
	private float speedUpDuration = 0.0f;
	private float speedUpTimer = 0.0f;
	
	//Low Pass Filter Accelerometer
	private float AccelerometerUpdateInterval = 1.0f / 60.0f;
	private float LowPassKernelWidthInSeconds = 1.0f;
	/// <summary>
	/// Set in RestPlayer to (1/60)/1, about 0.0167, so each filter call moves roughly 1.7% of the
	/// way toward the current reading.
	/// </summary>
	private float LowPassFilterFactor = 0;
	Vector3 lowPassValue = Vector3.zero;


	private void InitConditionStatistics()
	{
		groundFlightDuration = 0f;
		speedUpTimes = 0;
	}

	public override void Update () {
		// The base update runs only while the player is in control, alive and short of the
		// destination.
		if (controlled && !death && !ReachDestination)
			base.Update();
	}

	void FixedUpdate() {

		// Accelerometer input is polled every step; joystick input arrives through the events
		// subscribed in RestPlayer instead.
		if (MSingleton<PlayerData>.Instance.inputType == "Accelerometer")
			AccelerometerInput();

		// Runs even when not in control, so Height and Speed events keep firing after death or
		// finishing.
		CalculatePlayerStatistics();

		if(controlled && !death && !useParachute)
		{
			// Rank and PickUpCollection count Timer up; Eliminate and TimeLimited count it down,
			// with assistantTimer counting up the elapsed time used later for timeCost.
			switch (m_curLevel.levelType) {

				case LevelType.Rank:
					Timer += Time.deltaTime;
					break;

				case LevelType.PickUpCollection:
					Timer += Time.deltaTime;
					if(OnGFHeightChange != null)
						OnGFHeightChange(Height);
					break;

				case LevelType.Eliminate:
					assistantTimer += Time.deltaTime;
					// At zero EliminatedEvent fires; if the player survives, the countdown
					// restarts at eliminateDuration, so the first round lasts warmupDuration and
					// each later round eliminateDuration.
					if(Timer <= 0)
					{
						if(EliminatedEvent != null)
							EliminatedEvent();
						
						if(!isEliminated)
							Timer = m_curLevel.eliminateDuration;
					}
					else
						Timer -= Time.deltaTime;

					break;

				case LevelType.TimeLimited:
					assistantTimer += Time.deltaTime;
					// The finished flag makes OnFinish run once; after that the else branch keeps
					// decreasing Timer below zero, which the setter does not report.
					if(Timer <= 0 && !finished)
						OnFinish();
					else
						Timer -= Time.deltaTime;

					break;
			}
			
			m_charAnimCtrl.SetPoseVariable (m_horizontalInput,m_verticalInput);

			m_pitchInput = m_verticalInput;
			m_yawInput = m_horizontalInput;

			// Level or climbing flight uses the normal power and a fixed 0.1 throttle, braking
			// unless a boost is active; diving uses the diving power with throttle equal to the
			// pitch size, so a pitch of -0.6 gives a throttle of 0.6.
			if (m_pitchInput >= 0)
			{
				if (!isSpeedUp){
					m_airBrakes = true;
				}
				else
					m_airBrakes = false;
				
				m_throttleInput = 0.1f;	
				m_wingsuitController.MaxEnginePower = maxNormalPower;
			}
			else
			{
				m_wingsuitController.MaxEnginePower = maxDivingPower;
				m_throttleInput = Mathf.Abs(m_pitchInput);
				m_airBrakes = false;
			}

			// A boost adds 1 to the power chosen above. isSpeedUp is updated after the brake
			// choice, so that choice sees the previous step's boost state.
			if (speedUpDuration > 0)
			{
				isSpeedUp = true;
				speedUpDuration -= Time.deltaTime;
				m_wingsuitController.MaxEnginePower += 1f;
			}
			else
			{
				isSpeedUp = false;
			}

			m_wingsuitController.Move(0f, m_pitchInput, m_yawInput, m_throttleInput, m_airBrakes);

			if(Height < groundFlightHeight)
			{
				groundFlightDuration += Time.deltaTime;
			}

			// Plays when the height crosses down through 40; the coroutine clears playShotHeavy
			// for five seconds so the sound cannot repeat while hovering around that height.
			if(m_previousHeight >= 40f && Height <= 40f && playShotHeavy){
				StartCoroutine(PlayShotHeavy());
			}

			if(m_previousHeight <= 200f && Height >= 200 && playBreath){
				StartCoroutine(PlayBreath());
			}

			// Updated only after both crossing checks, since they compare against the previous
			// step.
			m_previousHeight = Height;

		}
		else if (useParachute)
		{
			// Keeps the current direction but fixes speed at 10, then swings the first child about
			// its x axis by amplitude times the sine of elapsed time.
			rigidbody.velocity = rigidbody.velocity.normalized * 10.0f;
			if (parachuteAmplitude > 0)
			{	
				transform.GetChild(0).localEulerAngles = new Vector3 (parachuteAmplitude*Mathf.Sin(parachuteVar),0,0);
				parachuteVar += Time.deltaTime;
				parachuteAmplitude -= Time.deltaTime;
			}
			else
			{
				transform.GetChild(0).localRotation = Quaternion.Euler(0,0,0);
			}
		}
	}

	private void CalculatePlayerStatistics()
	{
		GetCurHight ();
		
		// A zero previous height is seeded from the current height, so the first step cannot
		// register a crossing.
		if (m_previousHeight == 0)
			m_previousHeight = Height;
		
		angularSpeed = rigidbody.angularVelocity.magnitude;
		Speed = rigidbody.velocity.magnitude;
		// The change in velocity over one physics step, not divided by the step time.
		acceleration = rigidbody.velocity - m_previousVelocity;
		m_previousVelocity = rigidbody.velocity;
	}

	private void InitPlayerStatistics()
	{
		Height = 0;
		angularVelocity = Vector3.zero;
		angularSpeed = 0;
		Speed = 0;
		acceleration = Vector3.zero;
		m_previousVelocity = rigidbody.velocity;
	}

	public void StartSpeedUp(float duration)
	{
		speedUpTimes += 1;
		// Remaining boost time accumulates: with speedUpTimer at 0, two 3-second pickups give 6
		// seconds. Subtracting speedUpTimer is clamped so a pickup never removes time or adds more
		// than its own duration.
		speedUpDuration += Mathf.Clamp((duration - speedUpTimer),0,duration);
	}

	private void OnDestroy() {
		// Unsubscribes under the same input-type condition that RestPlayer used to subscribe.
		if (MSingleton<PlayerData>.Instance.inputType == "Joystick") {
			Joystick.On_JoystickHolding -= Player_OnJoystickHolding;
			Joystick.On_JoystickMoveEnd -= Player_OnJoystickMoveEnd;
		}
	}

	/// <summary>
	/// Prepares a new run: resets the ragdoll, places the body at the spawn point, reloads suit
	/// powers and component links, and sets the starting timer for the level type.
	/// </summary>
	public void RestPlayer(LevelItemPoint playerSpawnPoint, Transform[] checkpoin, Level level)
	{
		RestRagdoll();
		
		finished = false;
		useParachute = false;
		
		m_curLevel = level;
		_checkpoints = checkpoin;
		_currentCheckpointIndex = 0;
		
		ReachDestination = false;

		rigidbody.velocity = Vector3.zero;
		transform.position = playerSpawnPoint.position;
		transform.rotation = playerSpawnPoint.rotation;
		GetComponent<DontGoThroughThings>().Init();
		death = false;
		controlled = true;
		rigidbody.useGravity = true;
		
		speedUpTimer = 0;
		speedUpDuration = 0;
		//Player Statistics
		InitPlayerStatistics();

		m_followTrackingCamera = Camera.main.GetComponent<FollowTrackingCamera>();

		//initialize player's ability
		int suitLevel = MSingleton<PlayerData>.Instance.suitsDictionary[MSingleton<PlayerData>.Instance.usedSuit];
		SuitAttributes attri = MSingleton<PlayerSelectedInfo>.Instance.SelectedSuit.suitAttributes[suitLevel];
		maxNormalPower = attri.maxNormalPower;
		maxDivingPower = attri.maxDivingPower;
		float yawEffect = attri.yawEffect;

		m_wingsuitController = GetComponent<WingsuitController>();
		m_wingsuitController.Init(maxNormalPower, yawEffect);
		
		m_charAnimCtrl = GetComponent<CharAnimCtrl> ();
		m_charAnimCtrl.SetPoseVariable(0,0);

		GetComponent<CharEffectCtrl>().Init(Camera.main.GetComponent<CameraEffectCtrl>());
		GetComponent<CharCollisionCtrl>().Init(m_curLevel.levelType);
		
		if (MSingleton<PlayerData>.Instance.inputType == "Joystick") {
			Joystick.On_JoystickHolding += Player_OnJoystickHolding;
			Joystick.On_JoystickMoveEnd += Player_OnJoystickMoveEnd;
		}
		
		RestJoystickInput ();
		
		// Seeding with the current reading makes the filter start from the present tilt instead of
		// from zero.
		lowPassValue = Input.acceleration;
		LowPassFilterFactor = AccelerometerUpdateInterval / LowPassKernelWidthInSeconds;
		
		if (m_curLevel.levelType == LevelType.TimeLimited)
		{
			Timer = m_curLevel.limitedDuration;
		}
		else if (m_curLevel.levelType == LevelType.Eliminate)
		{
			Timer = m_curLevel.warmupDuration;
		}
		else{
			Timer = 0;
		}

		// -1 marks that no completion time has been recorded yet for this run.
		timeCost = -1;
		playShotHeavy = true;
		playBreath = true;

		SetVerticalAxisOption();
		ringNumbers = 0;
	}

	public void SetVerticalAxisOption()
	{
		m_yAxis = MSingleton<PlayerData>.Instance.isVerticalAxisReverse == true ? -1 : 1;
	}
	
	private void OnCollisionEnter(Collision collision) {
		// Dying requires an unfinished run, and the death flag stops a second obstacle contact
		// from repeating the sequence.
		if (collision.gameObject.tag == "Obstacle" && !finished && !death) {
			AudioManager.Instance.StopAllMusic();
			AudioManager.Instance.PlayPity();
			rigidbody.constraints = RigidbodyConstraints.None;
			rigidbody.useGravity = true;
			death = true;
			ActiveRagdoll();
			Camera.main.GetComponent<FollowTrackingCamera>().cameraState = CameraState.Death;
			Camera.main.GetComponent<CameraEffectCtrl>().DestoryAllEffect();

			StartCoroutine(ShowFailMenu());
		}
		else if(collision.gameObject.tag == "Obstacle" && finished)
		{
			// After finishing, obstacle contact counts as landing: the body is frozen and clearing
			// useParachute ends the parachute branch of FixedUpdate.
			rigidbody.isKinematic = true;
			useParachute = false;
		}
	}

	private void GetCurHight() {
		RaycastHit shootRayInfo;
		// The ray starts half the collider's depth ahead of the body and hits only the Ground
		// layer; if nothing is hit, Height keeps its last value.
		if (Physics.Raycast (transform.position + transform.forward * collider.bounds.size.z / 2, -Vector3.up,
	                    out shootRayInfo, float.PositiveInfinity, 1 << LayerMask.NameToLayer ("Ground"))) {
		
			Height = shootRayInfo.distance;
		}
	}
	
	private IEnumerator PlayShotHeavy()
	{
		playShotHeavy = false;
		AudioManager.Instance.PlayShotHeavy();
		yield return new WaitForSeconds(5f);
		playShotHeavy = true;
	}
	
	private IEnumerator PlayBreath()
	{
		playBreath = false;
		AudioManager.Instance.PlayBreath();
		yield return new WaitForSeconds(7f);
		playBreath = true;
	}

	private void RestRagdoll()
	{
		// The ragdoll bodies and colliders under the first child stay kinematic and disabled while
		// the Animation drives the pose; ActiveRagdoll reverses all three.
		Rigidbody[] allRigidbodys = transform.GetChild(0).GetComponentsInChildren<Rigidbody>(true);
		for(int i = 0; i < allRigidbodys.Length; i++)
		{
			allRigidbodys[i].isKinematic = true;
			allRigidbodys[i].drag = 0.3f;
		}
		Collider[] allColliders = transform.GetChild(0).GetComponentsInChildren<Collider>(true);
		for(int i = 0; i < allColliders.Length; i++)
		{
			allColliders[i].enabled = false;
		}
		transform.GetChild(0).GetComponent<Animation>().enabled = true;
	}

	private void ActiveRagdoll()
	{
		transform.GetChild(0).GetComponent<Animation>().enabled = false;
		Rigidbody[] allRigidbodys = transform.GetChild(0).GetComponentsInChildren<Rigidbody>(true);
		for(int i = 0; i < allRigidbodys.Length; i++)
		{
			allRigidbodys[i].isKinematic = false;
		}
		Collider[] allColliders = transform.GetChild(0).GetComponentsInChildren<Collider>(true);
		for(int i = 0; i < allColliders.Length; i++)
		{
			allColliders[i].enabled = true;
		}
	}

	private IEnumerator ShowFailMenu()
	{
		yield return new WaitForSeconds(2f);
		// The fail menu is shown only if the top UI context is the game HUD and the destination
		// was not reached during the two-second wait.
		UIType uiType = MSingleton<ContextManager>.Instance.PeekOrNull().ViewType;

		if(uiType.Name == UIType.GameHUD.Name && !ReachDestination)
			MSingleton<UIManager>.Instance.GetSingleUI(uiType).
				GetComponent<GameHUDView>().OnPlayerDeath();
	}

	public override void OnFinish()
	{
		// The score is fetched before base.OnFinish runs. For countdown level types timeCost uses
		// assistantTimer, because there Timer counts down instead of up.
		if (m_curLevel.levelType == LevelType.PickUpCollection && GetScore != null)
			score = GetScore();
		base.OnFinish();
		if((m_curLevel.levelType == LevelType.TimeLimited || m_curLevel.levelType == LevelType.Eliminate) )
			timeCost = assistantTimer;
		else
			timeCost = Timer;

		StartCoroutine(UnfoldingParachute());
	}

	public void test()
	{
		StartCoroutine(UnfoldingParachute());
	}

	private IEnumerator UnfoldingParachute()
	{
		yield return new WaitForSeconds(0.5f);

		// The parachute is parented under ParachuteHolder at scale zero, then grown to full size
		// over 0.5 seconds by the DOTween scale below.
		GameObject parachuteGO = Instantiate(Resources.Load("GameItems/Parachute")) as GameObject;
		parachuteGO.transform.parent = transform.GetChild(0).Find("ParachuteHolder");
		parachuteGO.transform.localPosition = Vector3.zero;
		parachuteGO.transform.localRotation = Quaternion.identity;
		parachuteGO.transform.localScale = Vector3.zero;

		m_charAnimCtrl.OpenParachute();

		// Keeps only the heading so the model hangs level under the canopy.
		transform.rotation = Quaternion.Euler(0,transform.eulerAngles.y,0);
		// Switches FixedUpdate to its parachute branch.
		useParachute = true;

		parachuteGO.transform.DOScale(Vector3.one,0.5f);
		Camera.main.GetComponent<FollowTrackingCamera>().cameraState = CameraState.Parachute;
		Camera.main.GetComponent<FollowTrackingCamera>().CloseupView();
	}

	public override void OnEliminate()
	{
		base.OnEliminate();

		// Clearing controlled stops both the input branch of FixedUpdate and the base Update.
		controlled = false;

		if((m_curLevel.levelType == LevelType.TimeLimited || m_curLevel.levelType == LevelType.Eliminate) )
			timeCost = assistantTimer;
		else
			timeCost = Timer;

		Camera.main.GetComponent<FollowTrackingCamera>().CloseupView();
		
		StartCoroutine(ShowFailMenu());
	}
	
	private void Player_OnJoystickHolding(Joystick joystick)
	{
		if (joystick.JoystickName == "MoveJoystick"){
			// Only the joystick named MoveJoystick steers; the vertical axis is flipped when the
			// reverse option is on.
			m_verticalInput = joystick.JoystickAxis.y * m_yAxis;
			m_horizontalInput = joystick.JoystickAxis.x;
		}
	}
	
	private void Player_OnJoystickMoveEnd(Joystick joystick)
	{
		m_verticalInput = 0;
		m_horizontalInput = 0;
	}
	
	private void RestJoystickInput()
	{
		m_horizontalInput = 0;
		m_verticalInput = 0;
	}
	
	//Low Pass Filter
	public Vector3 LowPassFilterAccelerometer()
	{
		lowPassValue = Vector3.Lerp(lowPassValue, Input.acceleration, LowPassFilterFactor);
		return lowPassValue;
	}
	
	public void AccelerometerInput()
	{
		// Raw readings with no filtering. Horizontal is -y times 2, so y = -0.25 gives 0.5.
		// Vertical is -x times 5 minus 3, which is neutral at x = -0.6, gives 1 at x = -0.8 and -1
		// at x = -0.4.
		m_horizontalInput = Mathf.Clamp(-Input.acceleration.y*2f, -1, 1);
		m_verticalInput = Mathf.Clamp(-Input.acceleration.x * 5f - 3f, -1f, 1);
	}
}
