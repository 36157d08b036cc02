/*
 * Gives one script message a typed class whose static constructor registers a factory and whose
 * NotifyListeners calls the static Listener.
 */
using GameSparks.Core;
using System;

namespace GameSparks.Api.Messages {
	
	public class ScriptMessage_PLAYER_ATTACKED : ScriptMessage {
		
		/// <summary>
		/// Static, so one delegate field serves all instances.
		/// </summary>
		public static Action<ScriptMessage_PLAYER_ATTACKED> Listener;

		public ScriptMessage_PLAYER_ATTACKED(GSData data) : base(data)
		{
		}

		static ScriptMessage_PLAYER_ATTACKED()
		{
			GSMessage.handlers.Add(".ScriptMessage_PLAYER_ATTACKED", Create);
		}
		
		private static ScriptMessage_PLAYER_ATTACKED Create(GSData data)
		{
			return new ScriptMessage_PLAYER_ATTACKED(data);
		}

		public override void NotifyListeners()
		{
			if (Listener != null)
				Listener (this);
		}

	}
}
