/*
 * Signal carrying a Squad, fixed at construction.
 */
using CaldaNex.Data.Squads;

namespace CaldaNex.Data.Signals
{
	public class SquadChangedSignal
	{
		public readonly Squad Squad;
		public SquadChangedSignal(Squad squad)
		{
			Squad = squad;
		}
	}
}
