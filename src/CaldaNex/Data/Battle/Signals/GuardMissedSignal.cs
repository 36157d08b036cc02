/*
 * Signal carrying the guard whose attack missed.
 */
using CaldaNex.Data.Battle.Character;

namespace CaldaNex.Data.Battle.Signals
{
    public class GuardMissedSignal
    {
        public readonly GuardObject GuardObject;

        public GuardMissedSignal(GuardObject guardObject)
        {
            GuardObject = guardObject;
        }
    }
}
