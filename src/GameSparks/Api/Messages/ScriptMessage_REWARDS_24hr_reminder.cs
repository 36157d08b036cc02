/*
 * Typed wrapper for one script message: Create is registered in the static constructor, and
 * NotifyListeners invokes the static Listener if it is set.
 */
using GameSparks.Core;
using System;

namespace GameSparks.Api.Messages {
	
	public class ScriptMessage_REWARDS_24hr_reminder : ScriptMessage {
		
		public static Action<ScriptMessage_REWARDS_24hr_reminder> Listener;

		/// <summary>
		/// Passes the payload straight to the base class.
		/// </summary>
		public ScriptMessage_REWARDS_24hr_reminder(GSData data) : base(data)
		{
		}

		static ScriptMessage_REWARDS_24hr_reminder()
		{
			GSMessage.handlers.Add(".ScriptMessage_REWARDS_24hr_reminder", Create);
		}
		
		private static ScriptMessage_REWARDS_24hr_reminder Create(GSData data)
		{
			return new ScriptMessage_REWARDS_24hr_reminder(data);
		}

		public override void NotifyListeners()
		{
			if (Listener != null)
				Listener (this);
		}

	}
}
