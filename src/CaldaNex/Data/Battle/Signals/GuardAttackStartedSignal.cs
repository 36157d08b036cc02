/*
 * Signal raised when a guard starts an attack. It carries the shot, damage value, source guard and
 * targets.
 */
using System.Collections.Generic;
using CaldaNex.Data.Battle.Character;

namespace CaldaNex.Data.Battle.Signals
{
    public class GuardAttackStartedSignal
    {
        public readonly ShotData Shot;
        public readonly double DamageValue;
        public readonly GuardObject SourceGuardObject;
        public readonly List<GuardObject> TargetGuardObjects;

        public GuardAttackStartedSignal(ShotData shot, double damageValue, GuardObject sourceGuardObject, List<GuardObject> targetGuardObjects)
        {
            Shot = shot;
            DamageValue = damageValue;
            SourceGuardObject = sourceGuardObject;
            // The list reference is stored as given. The field is readonly, but the list's
            // contents can still change after the signal is built.
            TargetGuardObjects = targetGuardObjects;
        }
    }
}
