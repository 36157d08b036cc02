/*
 * Signal carrying a leaderboard Position, fixed at construction.
 */
using CaldaNex.Data.Leaderboard;

namespace CaldaNex.Data.Signals
{
    public class RankChangeSignal
    {
        public readonly Position Position;

        public RankChangeSignal(Position position)
        {
            Position = position;
        }
    }
}
