/*
 * Signal carrying the guard that dodged a shot.
 */
using CaldaNex.Data.Battle.Character;

namespace CaldaNex.Data.Battle.Signals
{
    public class GuardDodgedSignal
    {
        public readonly GuardObject GuardObject;

        public GuardDodgedSignal(GuardObject guardObject)
        {
            GuardObject = guardObject;
        }
    }
}
