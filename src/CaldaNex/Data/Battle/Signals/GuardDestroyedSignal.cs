/*
 * Signal carrying the guard that was destroyed.
 */
using CaldaNex.Data.Battle.Character;

namespace CaldaNex.Data.Battle.Signals
{
    public class GuardDestroyedSignal
    {
        public readonly GuardObject GuardObject;

        public GuardDestroyedSignal(GuardObject guardObject)
        {
            GuardObject = guardObject;
        }
    }
}
