/*
 * Signal carrying a guard and its new fusion charge value, as a float.
 */
using CaldaNex.Data.Battle.Character;

namespace CaldaNex.Data.Battle.Signals
{
    public class GuardFusionChangedSignal
    {
        public readonly GuardObject GuardObject;
        public readonly float FusionChargeValue;

        public GuardFusionChangedSignal(GuardObject guardObject, float fusionChargeValue)
        {
            GuardObject = guardObject;
            FusionChargeValue = fusionChargeValue;
        }
    }
}
