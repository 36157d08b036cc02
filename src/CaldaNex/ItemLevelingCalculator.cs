/*
 * Computes an item's stats at a target level, and the credit and material cost of upgrading
 * between two levels, from UpgradeDetails.
 */
using CaldaNex.Data.Equipment;
using CaldaNex.Interfaces;
using UnityEngine;

namespace CaldaNex
{
    public class ItemLevelingCalculator
    {
        public GSItem.Stats CalculateStats(GSItem.Stats baseStats, UpgradeDetails details, int from, int to)
        {
            // A target level of 1 or below returns the base stats unchanged.
            if (to <= 1)
            {
                return baseStats;
            }

            // Regular growth scales base stats by (to - 1), and each full specialIncreaseGap adds
            // a special step. E.g. to = 10 with gap 5 gives 9 regular and 2 special steps, each
            // also adding its flat statMods.
            return baseStats +
                   (baseStats * (to - 1) * details.increasePerLevel.stats +
                    baseStats * Mathf.FloorToInt((float) to / details.specialIncreaseGap) * details.specialIncreasePerLevel.stats) +
                   Mathf.FloorToInt((float) to / details.specialIncreaseGap) * details.specialIncreasePerLevel.statMods +
                   (to - 1) * details.increasePerLevel.statMods;
        }

        public Cost CalculateCost(UpgradeDetails details, int from, int to)
        {
            var cost = 0d;
            var materials = 0;
            // Loops from inclusive to exclusive, so a from value at or above to costs nothing.
            for (var i = from; i < to; i++)
            {
                cost += details.baseCost.credits + details.baseCost.credits * details.baseCostIncrease * (i - 1);
                // Materials are charged on steps that reach a multiple of the gap, e.g. gap 5 and
                // i = 4.
                if ((i+1) % details.specialIncreaseGap != 0)
                {
                    continue;
                }

                materials += details.consumableCost.amount;
            }

            return new Cost
            {
                cost = (int) cost,
                ItemsData = new ItemData
                {
                    Count = materials,
                    Id = details?.consumableCost?.itemID
                }
            };
        }

        public class Cost
        {
            public int cost;
            public ItemData ItemsData;
        }
    }
}
