/*
 * Wraps one kind of server script message: Create is registered under its key, and each instance
 * built from GSData is passed to the static Listener.
 */
using GameSparks.Core;
using System;

namespace GameSparks.Api.Messages {
	
	public class ScriptMessage_CHALLENGE_COMPLETE : ScriptMessage {
		
		/// <summary>
		/// Plain assignment replaces any earlier handler.
		/// </summary>
		public static Action<ScriptMessage_CHALLENGE_COMPLETE> Listener;

		public ScriptMessage_CHALLENGE_COMPLETE(GSData data) : base(data)
		{
		}

		static ScriptMessage_CHALLENGE_COMPLETE()
		{
			GSMessage.handlers.Add(".ScriptMessage_CHALLENGE_COMPLETE", Create);
		}
		
		private static ScriptMessage_CHALLENGE_COMPLETE Create(GSData data)
		{
			return new ScriptMessage_CHALLENGE_COMPLETE(data);
		}

		public override void NotifyListeners()
		{
			if (Listener != null)
				Listener (this);
		}

	}
}
