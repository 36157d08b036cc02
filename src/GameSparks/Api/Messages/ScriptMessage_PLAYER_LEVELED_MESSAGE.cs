/*
 * Registers a factory for one script message key and passes each constructed message to the static
 * Listener delegate when notified.
 */
using GameSparks.Core;
using System;

namespace GameSparks.Api.Messages {
	
	public class ScriptMessage_PLAYER_LEVELED_MESSAGE : ScriptMessage {
		
		public static Action<ScriptMessage_PLAYER_LEVELED_MESSAGE> Listener;

		public ScriptMessage_PLAYER_LEVELED_MESSAGE(GSData data) : base(data)
		{
		}

		static ScriptMessage_PLAYER_LEVELED_MESSAGE()
		{
			GSMessage.handlers.Add(".ScriptMessage_PLAYER_LEVELED_MESSAGE", Create);
		}
		
		/// <summary>
		/// Private, so it is reached only through the handler entry added above.
		/// </summary>
		private static ScriptMessage_PLAYER_LEVELED_MESSAGE Create(GSData data)
		{
			return new ScriptMessage_PLAYER_LEVELED_MESSAGE(data);
		}

		public override void NotifyListeners()
		{
			if (Listener != null)
				Listener (this);
		}

	}
}
