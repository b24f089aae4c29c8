/*
 * Women reacts to requests. Global_State's OnMessage turns MSG_GOHOME into BoilWater_State and
 * MSG_GOOUT into Cook_State. Each task raises its temperature every update until it passes 100,
 * sends the matching OK message to entity 0 with zero delay, and switches to Rest_State, which
 * does nothing. Each task's Exit resets its temperature, so the next run starts from 0.
 */
using UnityEngine;
using UnityEngine.UI;
using MStateMachine;

public class Women : BaseGameEntity {

	protected StateMachine<Women> stateMachine;

	public static State<Women> Global_State = new Global_State();
	public static State<Women> BoilWater_State = new BoilWater_State();
	public static State<Women> Cook_State = new Cook_State();
	public static State<Women> Rest_State = new Rest_State();

	//温度
	private float m_waterTemperature = 0;
	private float m_foodTemperature = 0;

	public Women(int id) : base(id){

		stateMachine = new StateMachine<Women> ();
		stateMachine.Init (this, Rest_State, null, Global_State);
	}

	public override void Update(){
		stateMachine.Update ();

	}

	public StateMachine<Women> getStateMachine(){
		return stateMachine;
	}

	public override void handleMessage(Message message){
		stateMachine.HandleMessage (message);
	}

	public void BoilWater(){

		m_waterTemperature += 1;


	}

	public void Cook(){
		m_foodTemperature += 0.5f;
	}

	/// <summary>
	/// From 0, BoilWater adds 1, so the 101st update reaches 101 and ends the task; Cook adds 0.5
	/// and needs 201 updates to reach 100.5.
	/// </summary>
	public bool IsBoilWaterOver(){
		return m_waterTemperature > 100;
	}

	public bool IsCookOver(){
		return m_foodTemperature > 100;
	}

	public void resetCook(){
		m_foodTemperature = 0;
	}

	public void resetBoilWater(){
		m_waterTemperature = 0;
	}
}

public class Global_State : State<Women>{

	public override void Execute(Women women){
		
	}

	public override void Enter (Women women){
		
	}

	public override void Exit (Women women){
		
	}

	/// <summary>
	/// Returns true for every message, matched or not; a request that arrives mid-task switches
	/// state at once.
	/// </summary>
	public override bool OnMessage (Women women, Message message)
	{
		switch (message.msg) {
		//if women got message and gohome we must make some dinner
		case MessageType.MSG_GOHOME:
			women.getStateMachine ().ChangeState (Women.BoilWater_State);
			break;
		//if women got message and goout we must make lunch for man
		case MessageType.MSG_GOOUT:
			women.getStateMachine ().ChangeState (Women.Cook_State);
			break;
		}
		return true;
	}

}

public class Cook_State : State<Women>{

	public override void Execute(Women women){
		women.Cook ();
		if (women.IsCookOver ()) {
			Debug.Log ("women send message to man------ cook over");
			// The OK message is sent before the change to Rest_State.
			BaseWorld.messageDispatcher.DispatchMessage (0.0, women.getId(), 0, MessageType.MSG_GOOUTOK, null);
			women.getStateMachine ().ChangeState (Women.Rest_State);
		}
	}

	public override void Enter (Women women){
		Debug.Log ("women start cook");
	}

	public override void Exit (Women women){
		// Resetting here means a cook that finished at 100.5 or was interrupted starts again from
		// 0 next time.
		women.resetCook ();
		Debug.Log ("women end cook");
	}
}

public class BoilWater_State : State<Women>{

	public override void Execute(Women women){
		women.BoilWater ();
		if (women.IsBoilWaterOver ()) {
			Debug.Log ("women send message to man------ boilWater over");
			BaseWorld.messageDispatcher.DispatchMessage (0.0, women.getId(), 0, MessageType.MSG_GOHOMEOK, null);
			women.getStateMachine ().ChangeState (Women.Rest_State);
		}
	}

	public override void Enter (Women women){
		Debug.Log ("women start boilWater");
	}

	public override void Exit (Women women){
		// The same reset for the water temperature, whether boiling finished or was interrupted.
		women.resetBoilWater ();
		Debug.Log ("women end boilWater");
	}
}

public class Rest_State : State<Women>{

	/// <summary>
	/// Nothing happens here; she leaves Rest only when a request message arrives.
	/// </summary>
	public override void Execute(Women women){

	}

	public override void Enter (Women women){
		Debug.Log ("women start rest");
	}

	public override void Exit (Women women){
		Debug.Log ("women end rest");
	}
}
