/*
 * Requests a switch to a view State, with optional data and a force flag; a bare States value
 * converts implicitly into a signal with the defaults.
 */
using CaldaNex.Data.Squads;

namespace CaldaNex.Data.Signals
{
	public class ChangeViewSignal
	{
		public readonly object Data;
		public readonly States State;
		public readonly bool   Force;

		public ChangeViewSignal(States state, object data = null, bool force = false)
		{
			State = state;
			Data  = data;
			Force = force;
		}

		public static implicit operator ChangeViewSignal(States state)
		{
			return new ChangeViewSignal(state);
		}
	}
}
