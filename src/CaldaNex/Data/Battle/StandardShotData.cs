/*
 * Standard shot preset. Its Factory builds the single generic preset.
 */
namespace CaldaNex.Data.Battle
{
    public class StandardShotData : ShotData
    {
        public StandardShotData(int id, bool isCritical, ShotType type, int burstSize, float rateOfFire) : base(id, isCritical, type, burstSize, rateOfFire)
        {
        }

        public static class Factory
        {
            /// <summary>
            /// Generic standard shot: ID 2, missile, burst of 2, rate of fire 180, with the
            /// caller's critical flag.
            /// </summary>
            public static StandardShotData CreateData_Generic(bool isCritical)
            {
                return new StandardShotData(2, isCritical, ShotType.Missile, 2, 180f);
            }
        }
    }
}
