/*
 * Abstract shot description for the beam or missile types. Its ID, critical flag, burst size and
 * rate of fire are readonly and set once by the protected constructor. Subclasses supply preset
 * values through nested factories.
 */
namespace CaldaNex.Data.Battle
{
    public abstract class ShotData
    {
        public enum ShotType
        {
            Beam,
            Missile
        }

        public readonly int Id;
        public readonly bool IsCritical;
        public readonly ShotType Type;
        public readonly int BurstSize;
        public readonly float RateOfFire;

        protected ShotData(int id, bool isCritical, ShotType type, int burstSize, float rateOfFire)
        {
            Id = id;
            IsCritical = isCritical;
            Type = type;
            BurstSize = burstSize;
            RateOfFire = rateOfFire;
        }
    }
}
