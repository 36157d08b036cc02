/*
 * Debug data for a round: tick count, random-start flag and state.
 */
namespace CaldaNex.Data.Battle
{
    public class RoundDebugData
    {
        public int tickCount { get; set; }
        public bool startingTeamPickedAtRandom { get; set; }
        public int state {get;set;}
    }
}
