/*
 * Turns one kind of script message into a typed object and notifies the static Listener; the
 * factory is registered once per type.
 */
using GameSparks.Core;
using System;

namespace GameSparks.Api.Messages {
	
	public class ScriptMessage_instanceResetTime : ScriptMessage {
		
		/// <summary>
		/// Static, so one subscriber slot serves every instance.
		/// </summary>
		public static Action<ScriptMessage_instanceResetTime> Listener;

		public ScriptMessage_instanceResetTime(GSData data) : base(data)
		{
		}

		static ScriptMessage_instanceResetTime()
		{
			GSMessage.handlers.Add(".ScriptMessage_instanceResetTime", Create);
		}
		
		private static ScriptMessage_instanceResetTime Create(GSData data)
		{
			return new ScriptMessage_instanceResetTime(data);
		}

		public override void NotifyListeners()
		{
			if (Listener != null)
				Listener (this);
		}

	}
}
