/*
 * Represents a player's item, identified either by item ID and level or by an equipment ID. The
 * ShouldSerialize methods pick from EquipmentId which identifiers Json.NET writes. Private
 * setter-only aliases let extra JSON key names fill Count and Id on read. Factories build
 * instances from game item data, and ChangeSignal wraps level or upgrade details.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using UnityEngine;

namespace CaldaNex.Data.Equipment
{
    [System.Serializable]
    [JsonObject]
    
    public struct ItemData 
    {
        
        [JsonProperty("itemID", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? Id { get; set; }

        [JsonProperty("level", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? Level { get; set; } 

        [JsonProperty("itemCount", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? Count { get; set; }
        
        [JsonProperty("unlocked", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool? Unlocked { get; set; } 

        [JsonProperty("equipmentID", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string EquipmentId { get; set; }

        [JsonIgnore]
        public GSItem GameItemData { get; set; }

        /// <summary>
        /// A missing CategoryID becomes 0 before the cast to ItemCategory.
        /// </summary>
        [JsonIgnore]
        public ItemCategory Category => (ItemCategory)GameItemData.CategoryID.GetValueOrDefault();

        /// <summary>
        /// A missing Id converts to -1.
        /// </summary>
        public static explicit operator int(ItemData itemData) => itemData.Id ?? -1;

        public static explicit operator int?(ItemData itemData) => itemData.Id;

        /// <summary>
        /// A null ItemData converts to null.
        /// </summary>
        public static explicit operator int?(ItemData? itemData) => itemData?.Id;

        /// <summary>
        /// Equality compares only Id, Level and EquipmentId; Count, Unlocked and GameItemData are
        /// ignored, so stacks of 1 and 5 of the same item at the same level compare equal.
        /// </summary>
        public static bool operator ==(ItemData left, ItemData right) => 
            left.Id == right.Id && left.Level == right.Level && left.EquipmentId == right.EquipmentId;

        public static bool operator !=(ItemData left, ItemData right) => !(left == right);

        /// <summary>
        /// Keeps the GSItem reference so Category can be read, and starts with a count of one.
        /// </summary>
        public static ItemData Create(GSItem item)
        {
            return new ItemData { GameItemData = item, amount = 1, id = item.ItemID };
        }

        public static ItemData Create(GSItem.UnlockDetailsCost item)
        {
            return new ItemData
            {
                amount = (int) item.itemCount,
                id = (int) item.itemID
            };
        }

        /// <summary>
        /// These private setters carry JsonProperty so Json.NET fills Count from the amount or
        /// count keys and Id from the id key, beside the itemID and itemCount names above.
        /// </summary>
        [JsonProperty]
        private int? amount { set => Count = value; }

        [JsonProperty]
        private int? count { set => Count = value; }
        
        [JsonProperty]
        private int? id { set => Id = value; }

        /// <summary>
        /// Id is written when EquipmentId is blank or begins with temp_; for example, EquipmentId
        /// temp_7 writes itemID but neither equipmentID nor level.
        /// </summary>
        public bool ShouldSerializeId()
        {
            return string.IsNullOrWhiteSpace(EquipmentId) || EquipmentId.StartsWith("temp_");
        }

        /// <summary>
        /// Level is written only with a blank EquipmentId, so it always travels with itemID.
        /// </summary>
        public bool ShouldSerializeLevel()
        {
            return string.IsNullOrWhiteSpace(EquipmentId);
        }
        
        public bool ShouldSerializeUnlocked()
        {
            return false;
        }
        
        public bool ShouldSerializeCount()
        {
            return false;
        }
        
        /// <summary>
        /// Mirrors ShouldSerializeId: a real equipment ID such as eq42 is written alone, without
        /// itemID or level.
        /// </summary>
        public bool ShouldSerializeEquipmentId()
        {
            if (string.IsNullOrWhiteSpace(EquipmentId))
            {
                return false;
            }

            return !EquipmentId.StartsWith("temp_");
        }

        /// <summary>
        /// Counts temp_ IDs as equipped too, since only a blank value returns false.
        /// </summary>
        public bool IsEquipped()
        {
            return !string.IsNullOrWhiteSpace(EquipmentId);
        }

        /// <summary>
        /// Each implicit conversion fills one field and leaves the other at its default.
        /// </summary>
        public class ChangeSignal
        {
            public LevelItemDetails LevelItemDetails;
            public UpgradingItemDetails UpgradeDetails;

            public static implicit operator ChangeSignal(LevelItemDetails details)
            {
                return new ChangeSignal
                {
                    LevelItemDetails = details
                };
            }
            
            public static implicit operator ChangeSignal(UpgradingItemDetails details)
            {
                return new ChangeSignal
                {
                    UpgradeDetails = details
                };
            }
        }
    }
}
