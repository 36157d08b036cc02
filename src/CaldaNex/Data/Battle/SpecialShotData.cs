/*
 * Special shot preset; its nested Factory builds presets for named guards.
 */
namespace CaldaNex.Data.Battle
{
    public class SpecialShotData : ShotData
    {
        public SpecialShotData(int id, bool isCritical, ShotType type, int burstSize, float rateOfFire) : base(id, isCritical, type, burstSize, rateOfFire)
        {
        }

        /// <summary>
        /// All five presets are missiles with a burst of 3 and a rate of fire of 180. Only the ID
        /// differs: 6 for Aegis, 9 for Tsurugi and 0 for Barrett, Excalibur and Myxa. The caller's
        /// critical flag is passed through unchanged.
        /// </summary>
        public static class Factory
        {
            public static SpecialShotData CreateData_Aegis(bool isCritical)
            {
                return new SpecialShotData(6, isCritical, ShotType.Missile, 3, 180f);
            }

            public static SpecialShotData CreateData_Barrett(bool isCritical)
            {
                return new SpecialShotData(0, isCritical, ShotType.Missile, 3, 180f);
            }

            public static SpecialShotData CreateData_Excalibur(bool isCritical)
            {
                return new SpecialShotData(0, isCritical, ShotType.Missile, 3, 180f);
            }

            public static SpecialShotData CreateData_Myxa(bool isCritical)
            {
                return new SpecialShotData(0, isCritical, ShotType.Missile, 3, 180f);
            }

            public static SpecialShotData CreateData_Tsurugi(bool isCritical)
            {
                return new SpecialShotData(9, isCritical, ShotType.Missile, 3, 180f);
            }
        }
    }
}
