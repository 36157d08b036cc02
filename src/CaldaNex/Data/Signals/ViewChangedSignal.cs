/*
 * Signal carrying a single read-only view States value.
 */
using CaldaNex.Data.Squads;

namespace CaldaNex.Data.Signals
{
	public class ViewChangedSignal
	{
		public readonly States State;

		public ViewChangedSignal(States state)
		{
			State = state;
		}

	}
}
