/*
 * Signal carrying the turn phase that was entered.
 */
namespace CaldaNex.Data.Battle.Signals
{
    public class TurnPhaseChangedSignal
    {
        public readonly TurnPhaseType TurnPhase;

        public TurnPhaseChangedSignal(TurnPhaseType turnPhase)
        {
            TurnPhase = turnPhase;
        }
    }
}
