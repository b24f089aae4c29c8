using UnityEngine;

namespace MStateMachine {

	/// <summary>
	/// The world of the man (id 0) and the woman (id 1): creates them, registers them with the
	/// dispatcher and updates them once a frame, after delivering the messages that fell due.
	/// </summary>
	public class BaseWorld : MonoBehaviour {

		public static MessageDispatcher messageDispatcher;

		private BaseGameEntity[] m_entities;

		void Awake(){
			messageDispatcher = new MessageDispatcher ();
			m_entities = new BaseGameEntity[]{ new Man (0), new Women (1) };
			foreach (BaseGameEntity entity in m_entities) {
				messageDispatcher.RegisterEntity (entity);
			}
		}

		void Update(){
			messageDispatcher.DispatchDelayedMessages ();
			foreach (BaseGameEntity entity in m_entities) {
				entity.Update ();
			}
		}
	}
}
