using System.Collections.Generic;
using UnityEngine;

namespace MStateMachine {

	/// <summary>
	/// Delivers a message to the registered entity of the receiver's id: at once without a delay,
	/// else from DispatchDelayedMessages once the delay in seconds has passed.
	/// </summary>
	public class MessageDispatcher {

		private Dictionary<int, BaseGameEntity> m_entities = new Dictionary<int, BaseGameEntity>();
		private List<Message> m_delayed = new List<Message>();

		public void RegisterEntity(BaseGameEntity entity){
			m_entities [entity.getId ()] = entity;
		}

		public void DispatchMessage(double delay, int sender, int receiver, MessageType msg, object extraInfo){
			Message message = new Message (msg, sender, receiver, extraInfo);
			if (delay <= 0) {
				Discharge (message);
				return;
			}
			message.dispatchTime = Time.time + delay;
			m_delayed.Add (message);
		}

		public void DispatchDelayedMessages(){
			foreach (Message message in m_delayed.ToArray()) {
				if (message.dispatchTime <= Time.time) {
					m_delayed.Remove (message);
					Discharge (message);
				}
			}
		}

		private void Discharge(Message message){
			BaseGameEntity receiver;
			if (!m_entities.TryGetValue (message.receiver, out receiver)) {
				Debug.LogWarning ("no entity with id " + message.receiver);
				return;
			}
			receiver.handleMessage (message);
		}
	}
}
