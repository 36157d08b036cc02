/*
 * Ties one script message key to this class so the message dispatcher can build it from GSData and
 * notify the static Listener.
 */
using GameSparks.Core;
using System;

namespace GameSparks.Api.Messages {
	
	public class ScriptMessage_LocaVersionUpdate_Message : ScriptMessage {
		
		public static Action<ScriptMessage_LocaVersionUpdate_Message> Listener;

		public ScriptMessage_LocaVersionUpdate_Message(GSData data) : base(data)
		{
		}

		/// <summary>
		/// Registered once, when the type is first used; setting Listener counts as such a use.
		/// </summary>
		static ScriptMessage_LocaVersionUpdate_Message()
		{
			GSMessage.handlers.Add(".ScriptMessage_LocaVersionUpdate_Message", Create);
		}
		
		private static ScriptMessage_LocaVersionUpdate_Message Create(GSData data)
		{
			return new ScriptMessage_LocaVersionUpdate_Message(data);
		}

		public override void NotifyListeners()
		{
			if (Listener != null)
				Listener (this);
		}

	}
}
