/*
 * Maps one script message key to a typed wrapper and forwards each received instance to a single
 * static callback, if one is set.
 */
using GameSparks.Core;
using System;

namespace GameSparks.Api.Messages {
	
	public class ScriptMessage_COMPENSATION_WARNING_MESSAGE : ScriptMessage {
		
		public static Action<ScriptMessage_COMPENSATION_WARNING_MESSAGE> Listener;

		public ScriptMessage_COMPENSATION_WARNING_MESSAGE(GSData data) : base(data)
		{
		}

		/// <summary>
		/// Runs once per type, before its first use, so registration happens lazily.
		/// </summary>
		static ScriptMessage_COMPENSATION_WARNING_MESSAGE()
		{
			GSMessage.handlers.Add(".ScriptMessage_COMPENSATION_WARNING_MESSAGE", Create);
		}
		
		private static ScriptMessage_COMPENSATION_WARNING_MESSAGE Create(GSData data)
		{
			return new ScriptMessage_COMPENSATION_WARNING_MESSAGE(data);
		}

		public override void NotifyListeners()
		{
			if (Listener != null)
				Listener (this);
		}

	}
}
