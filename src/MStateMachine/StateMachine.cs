namespace MStateMachine {

	/// <summary>
	/// A state of an owner of type T; every hook does nothing by default and OnMessage reports the
	/// message as not handled.
	/// </summary>
	public class State<T> {

		public virtual void Enter(T owner){}

		public virtual void Execute(T owner){}

		public virtual void Exit(T owner){}

		public virtual bool OnMessage(T owner, Message message){
			return false;
		}
	}

	/// <summary>
	/// Runs the global state and then the current state on each update; a message goes to the
	/// current state first and to the global state when the current one does not handle it.
	/// </summary>
	public class StateMachine<T> {

		private T m_owner;
		private State<T> m_currentState;
		private State<T> m_previousState;
		private State<T> m_globalState;

		public void Init(T owner, State<T> current, State<T> previous, State<T> global){
			m_owner = owner;
			m_currentState = current;
			m_previousState = previous;
			m_globalState = global;
			if (m_currentState != null) {
				m_currentState.Enter (m_owner);
			}
		}

		public void Update(){
			if (m_globalState != null) {
				m_globalState.Execute (m_owner);
			}
			if (m_currentState != null) {
				m_currentState.Execute (m_owner);
			}
		}

		public void ChangeState(State<T> newState){
			m_previousState = m_currentState;
			if (m_currentState != null) {
				m_currentState.Exit (m_owner);
			}
			m_currentState = newState;
			m_currentState.Enter (m_owner);
		}

		public bool HandleMessage(Message message){
			if (m_currentState != null && m_currentState.OnMessage (m_owner, message)) {
				return true;
			}
			return m_globalState != null && m_globalState.OnMessage (m_owner, message);
		}
	}
}
