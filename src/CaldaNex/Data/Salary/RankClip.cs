/*
 * Rank clip entry holding an index, the fuel required and its unlock cost.
 */
namespace CaldaNex.Data.Salary
{
    public class RankClip
    {
        public int index { get; set; }
        public int fuelRequired { get; set; }

        public Unlockcost unlockCost { get; set; }
    }
}
