/*
 * Registers a factory for one script message key and forwards each message built from GSData to
 * the static Listener.
 */
using GameSparks.Core;
using System;

namespace GameSparks.Api.Messages {
	
	public class ScriptMessage_playerRegistered : ScriptMessage {
		
		public static Action<ScriptMessage_playerRegistered> Listener;

		public ScriptMessage_playerRegistered(GSData data) : base(data)
		{
		}

		/// <summary>
		/// Runs before the first use of this type, including reading or setting Listener.
		/// </summary>
		static ScriptMessage_playerRegistered()
		{
			GSMessage.handlers.Add(".ScriptMessage_playerRegistered", Create);
		}
		
		private static ScriptMessage_playerRegistered Create(GSData data)
		{
			return new ScriptMessage_playerRegistered(data);
		}

		public override void NotifyListeners()
		{
			if (Listener != null)
				Listener (this);
		}

	}
}
