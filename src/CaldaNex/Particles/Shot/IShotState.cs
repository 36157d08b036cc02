/*
 * Declares shot transitions to muzzle, travel and impact, with the last two taking a target and an
 * index.
 */
using CaldaNex.Data.Battle.Character;

namespace CaldaNex.Particles.Shot
{
    public interface IShotState
    {
        void ToMuzzleState();
        void ToTravelState(GuardObject aTarget, int aIndex);
        void ToImpactState(GuardObject aTarget, int aIndex);
    }
}
