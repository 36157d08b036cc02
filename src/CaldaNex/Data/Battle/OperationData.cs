/*
 * Groups the per-operation battle state: turns per round, squads, round and turn counters, and the
 * last team that took a round.
 */
namespace CaldaNex.Data.Battle
{
    public class OperationData
    {
        public int turnsPerRound { get; set; }
        public SquadDetails squadDetails { get; set; }
        public RoundData roundData { get; set; }
        public TurnData turnData { get; set; }
        public int lastRoundTakenByTeam { get; set; }
    }
}
