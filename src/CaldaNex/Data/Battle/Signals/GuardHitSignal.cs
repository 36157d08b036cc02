/*
 * Signal carrying a hit guard, the shot that hit it and the damage dealt.
 */
using CaldaNex.Data.Battle.Character;

namespace CaldaNex.Data.Battle.Signals
{
    public class GuardHitSignal
    {
        public readonly GuardObject GuardObject;
        /// <summary>
        /// Unlike the other fields, ShotData is not readonly and can be reassigned after
        /// construction.
        /// </summary>
        public ShotData ShotData;
        public readonly double DamageValue;

        public GuardHitSignal(GuardObject guardObject, ShotData shotData, double damageValue)
        {
            GuardObject = guardObject;
            this.ShotData = shotData;
            DamageValue = damageValue;
        }
    }
}
