/*
 * Typed wrapper for one script message; its factory is registered under a fixed key and each
 * instance is delivered to the static Listener.
 */
using GameSparks.Core;
using System;

namespace GameSparks.Api.Messages {
	
	public class ScriptMessage_FreezeEnded : ScriptMessage {
		
		public static Action<ScriptMessage_FreezeEnded> Listener;

		public ScriptMessage_FreezeEnded(GSData data) : base(data)
		{
		}

		static ScriptMessage_FreezeEnded()
		{
			GSMessage.handlers.Add(".ScriptMessage_FreezeEnded", Create);
		}
		
		private static ScriptMessage_FreezeEnded Create(GSData data)
		{
			return new ScriptMessage_FreezeEnded(data);
		}

		public override void NotifyListeners()
		{
			// With no subscriber, nothing is notified.
			if (Listener != null)
				Listener (this);
		}

	}
}
