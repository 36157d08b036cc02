using System;
using JetBrains.Annotations;
using Newtonsoft.Json;
using CaldaNex.Data.Equipment;
using CaldaNex.Data.Cloudsync;

namespace CaldaNex.Data.Shop
{
    /// <summary>
    /// A package of currency, XP and items; each currency field is null when absent rather than 0.
    /// </summary>
    [Serializable]
    [JsonObject]
    public struct Content : ISyncType
    {
        [JsonProperty("credits")]                                               // the credits per package
        public int? Credits { get; set; }

        [JsonProperty("sparks")]                                                // the sparks per package
        public int? Sparks { get; set; }
        
        [JsonProperty("xp")]                                                    // the amount of XP for the package
        public int? Experience { get; set; }

        [JsonProperty("packageID")]                                             // the content package ID
        public int? PackageId { get; set; }
        
        /// <summary>
        /// May be null.
        /// </summary>
        [JsonProperty("studioName")]                                            // the name of the studio
        [CanBeNull]
        public string StudioName { get; set; }
 
        [JsonProperty("items")]                                                 // a list of items
        [CanBeNull]
        public ItemData[] ItemsData { get; set; }                               // the items data within the package

        public ID _id { get; set; }
    }
}
