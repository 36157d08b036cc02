/*
 * Binds one script message key to this class; each built instance is passed to the one static
 * Listener, when set.
 */
using GameSparks.Core;
using System;

namespace GameSparks.Api.Messages {
	
	public class ScriptMessage_SalaryClipFilled : ScriptMessage {
		
		public static Action<ScriptMessage_SalaryClipFilled> Listener;

		public ScriptMessage_SalaryClipFilled(GSData data) : base(data)
		{
		}

		static ScriptMessage_SalaryClipFilled()
		{
			GSMessage.handlers.Add(".ScriptMessage_SalaryClipFilled", Create);
		}
		
		private static ScriptMessage_SalaryClipFilled Create(GSData data)
		{
			return new ScriptMessage_SalaryClipFilled(data);
		}

		public override void NotifyListeners()
		{
			// A multicast delegate here calls every combined handler in order.
			if (Listener != null)
				Listener (this);
		}

	}
}
