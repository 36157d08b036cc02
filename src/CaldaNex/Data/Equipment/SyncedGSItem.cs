/*
 * Holds an item definition deserialized by Newtonsoft.Json and implements ISyncType. Most numeric
 * fields are nullable, so values absent from the JSON stay null instead of defaulting to zero. The
 * explicit cast copies most fields onto a new GSItem; _id, BaseStats and StatsModifiers are not
 * carried over.
 */
using System.Collections.Generic;
using CaldaNex.Data.Cloudsync;
using JetBrains.Annotations;
using Newtonsoft.Json;
using UnityEngine;

namespace CaldaNex.Data.Equipment
{
    
    [System.Serializable]
    [JsonObject]
    public class SyncedGSItem : ISyncType
    {
        /// <summary>
        /// Has no JsonProperty attribute, so Newtonsoft.Json binds it by the property's own name.
        /// </summary>
        public ID _id { get; set; }

        [JsonProperty("itemID")]
        public int? ItemID { get; set; }
        
        [JsonProperty("categoryId")]
        public int? CategoryID { get; set; }
        
        [JsonProperty("iconID")]
        public int? IconID { get; set; }
        
        [JsonProperty("modelID")]
        public int? ModelID { get; set; }
        
        [JsonProperty("nameID")]
        public int? NameID { get; set; }
        
        [JsonProperty("descriptionID")]
        public int? DescriptionID { get; set; }
        
        [JsonProperty("starRating")]
        public int? StarRating { get; set; }
        
        /// <summary>
        /// The key is written with a lower-case c exactly as given; when reading, Newtonsoft.Json
        /// also accepts keys that differ from it only in case.
        /// </summary>
        [JsonProperty("maxcumulativeItemsPerInventorySlot")]
        public int? MaxCumulativeItemsPerInventorySlot { get; set; }
        
        [JsonProperty("maxCumulativeSlots")]
        public int? MaxCumulativeSlots { get; set; }
        
        [JsonProperty("baseStatsID")]
        public int? BaseStatsID { get; set; }
        
        /// <summary>
        /// A list of longs under "statsModifierIDs", kept apart from the int list StatsModifiers
        /// under "statsModifiers"; only this list is copied into GSItem.
        /// </summary>
        [JsonProperty("statsModifierIDs")]
        public List<long> StatsModifierIDs { get; set; }
        
        [JsonProperty("guardType")]
        [CanBeNull]
        public string GuardType { get; set; }
        
        [JsonProperty("studioName")]
        [CanBeNull]
        public string StudioName { get; set; }

        /// <summary>
        /// Typed as object, so Newtonsoft.Json keeps whatever JSON arrives as a JToken or a
        /// primitive value; it is not copied into GSItem.
        /// </summary>
        [JsonProperty("baseStats")]
        public object BaseStats { get; set; }

	    [JsonProperty("statsModifiers")]
	    public List<int> StatsModifiers { get; set; }

	    [JsonProperty("customAttributes")]
	    public GSItem.Attributes CustomAttributes { get; set; }

	    [JsonProperty("gridRestrictions")]
	    public string[] GridRestrictions { get; set; }

        [JsonProperty("bionicsSlots")]
	    public int? BionicsSlots { get; set; }

        [JsonProperty("lastUpdated")]
	    public long? LastUpdated { get; set; }
        
        /// <summary>
        /// Skipped on output when null or at its default, and left null when the key is missing.
        /// </summary>
        [JsonProperty("unlockCost", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public GSItem.UnlockDetailsCost UnlockCost { get; set; }
        
        /// <summary>
        /// Creates a new GSItem on each cast; a null source throws a NullReferenceException at the
        /// first member read.
        /// </summary>
        public static explicit operator GSItem(SyncedGSItem item)
        {
            return new GSItem
            {
                ItemID = item.ItemID,
                CategoryID = item.CategoryID,
                IconID = item.IconID,
                ModelID = item.ModelID,
                NameID = item.NameID,
                DescriptionID = item.DescriptionID,
                StarRating = item.StarRating,
                MaxCumulativeItemsPerInventorySlot = item.MaxCumulativeItemsPerInventorySlot,
                MaxCumulativeSlots = item.MaxCumulativeSlots,
                BaseStatsID = item.BaseStatsID,
                StatsModifierIDs = item.StatsModifierIDs,
                GuardType = item.GuardType,
                StudioName = item.StudioName,
                UnlockCost = item.UnlockCost,
	            CustomAttributes = item.CustomAttributes,
	            GridRestrictions = item.GridRestrictions,
	            BionicsSlots = item.BionicsSlots,
	            LastUpdated = item.LastUpdated
            };
        }
    }
}
