/*
 * Man's tiredness value drives a four-state loop. Work raises it until it is above 100. GoHome
 * sends MSG_GOHOME to entity 1 and waits for MSG_GOHOMEOK. Sleep lowers it to 0 or below. GoOut
 * sends MSG_GOOUT and waits for MSG_GOOUTOK before returning to Work. The states are static
 * instances shared by every Man and keep no per-entity data.
 */
using UnityEngine;
using UnityEngine.UI;
using MStateMachine;

public class Man : BaseGameEntity {

	protected StateMachine<Man> stateMachine;

	public static State<Man> Sleep_State = new Sleep_State();
	public static State<Man> Work_State = new Work_State();
	public static State<Man> GoHome_State = new GoHome_State();
	public static State<Man> GoOut_State = new GoOut_State();

	//tire
	private float m_tire = 0;
	public Man(int id) : base(id){
		stateMachine = new StateMachine<Man> ();
		// The loop starts in Work_State with tire at 0.
		stateMachine.Init (this, Work_State, null, null);
	}

	public override void Update(){
		stateMachine.Update ();
	}

	public StateMachine<Man> getStateMachine(){
		return stateMachine;
	}

	public override void handleMessage(Message message){
		stateMachine.HandleMessage (message);
	}

	/// <summary>
	/// From 0, Work adds 0.5 per update, so the 201st update gives 100.5 and is the first to exceed
	/// 100.
	/// </summary>
	public bool IsNeedSleep(){
		return m_tire > 100;
	}

	/// <summary>
	/// From 100.5, Sleep needs 201 updates to reach exactly 0, the first value this accepts.
	/// </summary>
	public bool IsCanWork(){
		return m_tire <= 0;
	}

	public void Sleep()
	{
		m_tire -= 0.5f;
	}

	public void Work()
	{
		m_tire += 0.5f;
	}
}

public class Sleep_State : State<Man>{

	public override void Execute(Man man){
		man.Sleep ();
		if (man.IsCanWork()) {
			man.getStateMachine ().ChangeState (Man.GoOut_State);
		}
	}

	public override void Enter (Man man){
		Debug.Log ("man----StartSleep");
	}

	public override void Exit (Man man){
		Debug.Log ("man----EndSleep");
	}
}

public class Work_State : State<Man>{

	public override void Enter (Man man){
		Debug.Log ("man----StartWork");
	}

	public override void Execute(Man man){
		man.Work ();
		if (man.IsNeedSleep()) {
			man.getStateMachine ().ChangeState (Man.GoHome_State);
		}
	}

	public override void Exit (Man man){
		Debug.Log ("man----EndWork");
	}
}

public class GoHome_State : State<Man>{

	public override void Enter (Man man){
		Debug.Log ("send message to women----GoHome");

		BaseWorld.messageDispatcher.DispatchMessage (0.0, man.getId(), 1, MessageType.MSG_GOHOME, null);
	}

	/// <summary>
	/// Only MSG_GOHOMEOK leaves this state, and tire stays fixed while waiting because only the
	/// Work and Sleep states change it. True is returned for every message.
	/// </summary>
	public override bool OnMessage(Man man,Message message){
		switch (message.msg) {
		case MessageType.MSG_GOHOMEOK:
			Debug.Log ("man bath");
			man.getStateMachine ().ChangeState (Man.Sleep_State);
			break;
		}
		return true;
	}
}

public class GoOut_State : State<Man>{

	public override void Enter (Man man){
		Debug.Log ("send message to women----GoOut");

		BaseWorld.messageDispatcher.DispatchMessage (0.0, man.getId(), 1, MessageType.MSG_GOOUT, null);
	}

	public override  bool OnMessage (Man man,Message message){
		switch (message.msg) {
		case MessageType.MSG_GOOUTOK:
			Debug.Log ("man eat food");
			man.getStateMachine ().ChangeState (Man.Work_State);
			break;
		}
		return true;
	}
}
