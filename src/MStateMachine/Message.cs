/*
 * Message kinds and the message record that MessageDispatcher delivers from one entity id to
 * another.
 */
namespace MStateMachine {

	public enum MessageType {
		MSG_GOHOME,
		MSG_GOHOMEOK,
		MSG_GOOUT,
		MSG_GOOUTOK
	}

	public class Message {

		public MessageType msg;
		public int sender;
		public int receiver;
		public object extraInfo;
		//time (Time.time) at which a delayed message is due
		public double dispatchTime;

		/// <summary>
		/// dispatchTime stays 0 here, and MessageDispatcher sets it only for a delayed message.
		/// </summary>
		public Message(MessageType msg, int sender, int receiver, object extraInfo){
			this.msg = msg;
			this.sender = sender;
			this.receiver = receiver;
			this.extraInfo = extraInfo;
		}
	}
}
