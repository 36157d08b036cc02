/*
 * Defines JSON shapes for item upgrades. ItemLevelingCostDetails gives a cost, consumable items
 * and resulting stats, and UpgradeStats pairs stats with stat modifiers. UpgradeDetails implements
 * ISyncType and holds a base stats id, per-level and special per-level increases, a base cost with
 * a double increase factor, and a consumable cost. Types without JsonProperty attributes bind by
 * their lower-camel property names. The Cost class here holds four plain int currencies and is
 * separate from the nested UniqueItemCraftingDetails.Cost.
 */
using CaldaNex.Data.Cloudsync;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace CaldaNex.Data.Equipment
{
    public class ItemLevelingCostDetails
    {
        [JsonProperty("cost")]
        public int Cost { get; set; }
        [JsonProperty("consumables")]
        public ItemData[] Consumables { get; set; }
        [JsonProperty("newStats")]
        public UpgradeStats NewStats { get; set; }
    }

    [JsonObject]
    public class UpgradeStats
    {
        [JsonProperty("stats")] public GSItem.Stats Stats { get; set; }

        [JsonProperty("statMods")] public GSItem.Stats StatMods { get; set; }
    }

    public class UpgradeDetails : ISyncType
    {
        public ID _id { get; set; }
        public int itemID { get; set; }
        public BaseStatDetails baseStatDetails { get; set; }
        public IncreasePerLevel increasePerLevel { get; set; }
        public SpecialIncreasePerLevel specialIncreasePerLevel { get; set; }
        public int specialIncreaseGap { get; set; }
        public Cost baseCost { get; set; }
        public double baseCostIncrease { get; set; }
        
        public ConsumableCost consumableCost { get; set; }
    }

    public class ConsumableCost
    {
        public int itemID { get; set; }
        public int amount { get; set; }
    }

    public class BaseStatDetails
    {
        public int baseStatID { get; set; }
    }

    public class IncreasePerLevel
    {
        public GSItem.Stats stats { get; set; }
        public GSItem.Stats statMods { get; set; }
    }

    public class SpecialIncreasePerLevel
    {
        public GSItem.Stats stats { get; set; }
        public GSItem.Stats statMods { get; set; }
    }

    public class Cost
    {
        public int upgradePoints { get; set; }
        public int credits { get; set; }
        public int sparks { get; set; }
        public int xp { get; set; }
    }
    
    public class StatMods
    {
    }
}
