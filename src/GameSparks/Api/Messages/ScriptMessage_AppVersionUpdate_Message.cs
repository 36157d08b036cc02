/*
 * Gives one kind of incoming script message its own type: a factory is registered under a fixed
 * key, and NotifyListeners passes each built instance to the static Listener.
 */
using GameSparks.Core;
using System;

namespace GameSparks.Api.Messages {
	
	public class ScriptMessage_AppVersionUpdate_Message : ScriptMessage {
		
		public static Action<ScriptMessage_AppVersionUpdate_Message> Listener;

		public ScriptMessage_AppVersionUpdate_Message(GSData data) : base(data)
		{
		}

		static ScriptMessage_AppVersionUpdate_Message()
		{
			GSMessage.handlers.Add(".ScriptMessage_AppVersionUpdate_Message", Create);
		}
		
		private static ScriptMessage_AppVersionUpdate_Message Create(GSData data)
		{
			return new ScriptMessage_AppVersionUpdate_Message(data);
		}

		public override void NotifyListeners()
		{
			// Skipped when nothing has subscribed.
			if (Listener != null)
				Listener (this);
		}

	}
}
