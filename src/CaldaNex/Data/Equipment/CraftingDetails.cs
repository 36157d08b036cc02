/*
 * Models a crafting recipe record synced from the cloud. CraftingDetails names the item, its next
 * star-rating step and a Cost made of currency balances plus one required CloudsyncItem, which
 * converts implicitly to ItemData.
 */
using CaldaNex.Control;
using Sirenix.OdinInspector;
using UnityEngine;
using System;
using CaldaNex.Data.Cloudsync;
using CaldaNex.Data.Common;

using Newtonsoft.Json;

namespace CaldaNex.Data.Equipment {
    [Serializable, JsonObject]
    public struct CloudsyncItem {
        [JsonProperty("itemID")] public int? Id { get; set; }
        [JsonProperty("level")] public int? Level { get; set; }
        [JsonProperty("itemCount")] public int? Count { get; set; }

        /// <summary>
        /// Write-only aliases: assigning amount or id stores into Count or Id, so either name fills
        /// the same value.
        /// </summary>
        public int? amount {
            set => Count = value;
        }

        public int? id {
            set => Id = value;
        }

        [JsonProperty("equipmentID")] public string EquipmentId { get; set; }

        /// <summary>
        /// Json.NET consults this ShouldSerialize method, so EquipmentId is read from JSON but
        /// never written back.
        /// </summary>
        public bool ShouldSerializeEquipmentId()
        {
            return false;
        }

        /// <summary>
        /// Only Id, Level and Count are copied; EquipmentId does not carry over.
        /// </summary>
        public static implicit operator ItemData(CloudsyncItem details) {
            return new ItemData {
                Id = details.Id,
                Level = details.Level,
                Count = details.Count
            };
        }
    }
    
    public class CraftingDetails : ISyncType {
        public ID _id { get; set; }
        
        public int itemID { get; set; }
        
        public int nextStarRatingID { get; set; }
        
        public bool isHighestStarRating { get; set; }
        
        public Cost cost { get; set; }

        public class Cost {
            public GSBalance balances { get; set; }
            
            public CloudsyncItem item { get; set; }
        }
    }
}
