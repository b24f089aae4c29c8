/*
 * Abstract SageController wrapper with typed members for a "Flying" state machine with one state
 * and a "Main" machine with Jump, OpenParachute and Pose, plus three float parameters. Each
 * wrapper passes literal name strings to the base methods, so renaming a state or parameter means
 * editing each string. Start binds every state's entered, updated and exited virtual hooks and
 * ApplyMovement as delegates, so subclasses override hooks instead of registering them. Reset
 * picks the library asset named "Role".
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

// Sage Tree Asset
[AddComponentMenu("Sage/Game/Base/RoleAnim_BaseController")]
public abstract class RoleAnim_BaseController : SageController
{

	//========================================================
	// Parameters
	//========================================================

	public virtual float Direction 
	{ 
		// Reads and writes the animation parameter whose name matches the property; the property
		// is virtual so a subclass can intercept the value.
		get { return GetFloat("Direction"); }
		set { SetFloat("Direction", value ); } 
	}

	public virtual float horizontal 
	{ 
		// The key string matches the property name exactly, lowercase included.
		get { return GetFloat("horizontal"); }
		set { SetFloat("horizontal", value ); } 
	}

	public virtual float vertical 
	{ 
		get { return GetFloat("vertical"); }
		set { SetFloat("vertical", value ); } 
	}



	//========================================================
	// Flying Methods
	//========================================================
	
	public bool Is_FlyingSM_Active() { return IsStateMachineActive( "Flying" ); }
	/// <summary>
	/// Returns the Flying machine's current state as a name string.
	/// </summary>
	public string Get_FlyingSM_CurrentState() { return GetStateMachineCurrentState( "Flying" ); }
	
	/// <summary>
	/// Both pass the given transition time straight to the base method.
	/// </summary>
	public void Start_FlyingSM(float transitionTime) { StartStateMachine( "Flying", transitionTime ); }
	public void Stop_FlyingSM(float transitionTime) { StopStateMachine( "Flying", transitionTime ); }
	
	/// <summary>
	/// The Flying machine's only state is also named Flying. Transition calls pass no time and
	/// Force calls pass transitionTime; the overloads without allowStateRestart fix it to false.
	/// </summary>
	public void Transition_FlyingSM_FlyingState() { TransistionToState( "Flying", "Flying", false ); }
	public void Transition_FlyingSM_FlyingState( bool allowStateRestart ) { TransistionToState( "Flying", "Flying", allowStateRestart ); }
	public void Force_FlyingSM_FlyingState(float transitionTime) { ForceState( "Flying", "Flying", transitionTime, false ); }
	public void Force_FlyingSM_FlyingState(float transitionTime, bool allowStateRestart) { ForceState( "Flying", "Flying", transitionTime, allowStateRestart ); }
	
	/// <summary>
	/// These are empty by default; Start binds them as delegates, so a subclass only overrides the
	/// ones it needs.
	/// </summary>
	protected virtual void On_FlyingSM_FlyingState_Entered() {}
	protected virtual void On_FlyingSM_FlyingState_Updated(float deltaTime) {}
	protected virtual void On_FlyingSM_FlyingState_Exited() {}
	



	//========================================================
	// Main Methods
	//========================================================
	
	public bool Is_MainSM_Active() { return IsStateMachineActive( "Main" ); }
	public string Get_MainSM_CurrentState() { return GetStateMachineCurrentState( "Main" ); }
	
	public void Start_MainSM(float transitionTime) { StartStateMachine( "Main", transitionTime ); }
	public void Stop_MainSM(float transitionTime) { StopStateMachine( "Main", transitionTime ); }
	
	/// <summary>
	/// Same Transition and Force pattern as Flying, with four overloads for each of the three Main
	/// states.
	/// </summary>
	public void Transition_MainSM_JumpState() { TransistionToState( "Main", "Jump", false ); }
	public void Transition_MainSM_JumpState( bool allowStateRestart ) { TransistionToState( "Main", "Jump", allowStateRestart ); }
	public void Force_MainSM_JumpState(float transitionTime) { ForceState( "Main", "Jump", transitionTime, false ); }
	public void Force_MainSM_JumpState(float transitionTime, bool allowStateRestart) { ForceState( "Main", "Jump", transitionTime, allowStateRestart ); }
	
	public void Transition_MainSM_OpenParachuteState() { TransistionToState( "Main", "OpenParachute", false ); }
	public void Transition_MainSM_OpenParachuteState( bool allowStateRestart ) { TransistionToState( "Main", "OpenParachute", allowStateRestart ); }
	public void Force_MainSM_OpenParachuteState(float transitionTime) { ForceState( "Main", "OpenParachute", transitionTime, false ); }
	public void Force_MainSM_OpenParachuteState(float transitionTime, bool allowStateRestart) { ForceState( "Main", "OpenParachute", transitionTime, allowStateRestart ); }
	
	public void Transition_MainSM_PoseState() { TransistionToState( "Main", "Pose", false ); }
	public void Transition_MainSM_PoseState( bool allowStateRestart ) { TransistionToState( "Main", "Pose", allowStateRestart ); }
	public void Force_MainSM_PoseState(float transitionTime) { ForceState( "Main", "Pose", transitionTime, false ); }
	public void Force_MainSM_PoseState(float transitionTime, bool allowStateRestart) { ForceState( "Main", "Pose", transitionTime, allowStateRestart ); }
	
	/// <summary>
	/// Empty hooks for the Main states, bound in Start like the Flying ones.
	/// </summary>
	protected virtual void On_MainSM_JumpState_Entered() {}
	protected virtual void On_MainSM_JumpState_Updated(float deltaTime) {}
	protected virtual void On_MainSM_JumpState_Exited() {}
	
	protected virtual void On_MainSM_OpenParachuteState_Entered() {}
	protected virtual void On_MainSM_OpenParachuteState_Updated(float deltaTime) {}
	protected virtual void On_MainSM_OpenParachuteState_Exited() {}
	
	protected virtual void On_MainSM_PoseState_Entered() {}
	protected virtual void On_MainSM_PoseState_Updated(float deltaTime) {}
	protected virtual void On_MainSM_PoseState_Exited() {}
	
	

	//========================================================
	// Movement
	//========================================================

	public virtual bool ApplyMovement(Vector3 movementAmount, Vector3 rotationAmount, GameObject movementTarget)
	{
		// Bound as the movement delegate in Start; the base version returns false without touching
		// its arguments.
		return false;
	}

	

	//========================================================
	// Initialization
	//========================================================

	public override void Reset()
	{
		// The base reset runs first, then the search below can overwrite libraryAsset.
		base.Reset();
		
		// FindObjectsOfTypeIncludingAssets also returns assets, not only objects in loaded scenes.
		SageLibraryAsset[] l_libs = FindObjectsOfTypeIncludingAssets( typeof( SageLibraryAsset ) ) as SageLibraryAsset[];
		for ( int i = 0; i < l_libs.Length; i++ )
		{
			// The match ignores case under the current culture, so "role" also counts. The first
			// match in the returned order wins; with no match, libraryAsset keeps whatever
			// base.Reset left.
			if ( l_libs[i].name.Equals( "Role", System.StringComparison.CurrentCultureIgnoreCase ) )
			{
				libraryAsset = l_libs[i];
				break;
			}
		}
	}

	/// <summary>
	/// Registers twelve state delegates, three for each of the four states, plus the movement
	/// delegate. The delegates wrap virtual methods, so calls reach subclass overrides; a subclass
	/// that overrides Start must call base.Start or none of its hooks fire.
	/// </summary>
	protected virtual void Start()
	{
		SetStateEnteredDelegate("Flying", "Flying", new SageStateEnteredDelegate(On_FlyingSM_FlyingState_Entered));
		SetStateUpdatedDelegate("Flying", "Flying", new SageStateUpdatedDelegate(On_FlyingSM_FlyingState_Updated));
		SetStateExitedDelegate("Flying", "Flying", new SageStateExitedDelegate(On_FlyingSM_FlyingState_Exited));
		
		SetStateEnteredDelegate("Main", "Jump", new SageStateEnteredDelegate(On_MainSM_JumpState_Entered));
		SetStateUpdatedDelegate("Main", "Jump", new SageStateUpdatedDelegate(On_MainSM_JumpState_Updated));
		SetStateExitedDelegate("Main", "Jump", new SageStateExitedDelegate(On_MainSM_JumpState_Exited));
		
		SetStateEnteredDelegate("Main", "OpenParachute", new SageStateEnteredDelegate(On_MainSM_OpenParachuteState_Entered));
		SetStateUpdatedDelegate("Main", "OpenParachute", new SageStateUpdatedDelegate(On_MainSM_OpenParachuteState_Updated));
		SetStateExitedDelegate("Main", "OpenParachute", new SageStateExitedDelegate(On_MainSM_OpenParachuteState_Exited));
		
		SetStateEnteredDelegate("Main", "Pose", new SageStateEnteredDelegate(On_MainSM_PoseState_Entered));
		SetStateUpdatedDelegate("Main", "Pose", new SageStateUpdatedDelegate(On_MainSM_PoseState_Updated));
		SetStateExitedDelegate("Main", "Pose", new SageStateExitedDelegate(On_MainSM_PoseState_Exited));
		
		
		SetApplyMovementDelegate(new SageApplyMovementDelegate(ApplyMovement));
	}
}
