using System;
using System.Collections.Generic;
using CaldaNex.Data.Cloudsync;
using CaldaNex.Data.Equipment;
using Newtonsoft.Json;

namespace CaldaNex.Data.Source
{
    /// <summary>
    /// A loot table record synced through Cloudsync.
    /// </summary>
    [Serializable]
    public struct LootTables : ISyncType
    {
        public ID _id
        {
            get;
            set;
        }
        
        /// <summary>
        /// Numeric table ID; the string-keyed entries in TableDistribution refer to tables by this
        /// kind of ID.
        /// </summary>
        [JsonProperty("tableID")]
        public int TableId;                                                                                

        [JsonProperty("type")]
        public string Type { get; set; }                                                                    // the type of the loot table, psuedo enum
    
        [JsonProperty("tableName")]
        public string Name { get; set; }                                                                    // the name of the loot table

        [JsonProperty("tableDescription")]
        public string Description { get; set; }                                                             // the description of the loot table

        [JsonProperty("rarityValues")]
        public Dictionary<string, RarityValueData> RarityValues { get; set; }                               // rarity values for a given book (legendary:{}, common:{}, etc. ) (for escalation) 

        [JsonProperty("items")]
        public Dictionary<string, ItemData[]> Items { get; set; }                                           // items inside the loot table, eg {service:{}, epic{}, etc}
    }
    
    [Serializable]
    public class RarityValueData                                                                            // data for each escalation rarity entry
    {
        /// <summary>
        /// Stored as a whole percent: for example 25 means a 25 percent chance.
        /// </summary>
        [JsonProperty("pc")]
        public int PercentChance;                                                                           // the percentage chance

        [JsonProperty("rarityLocaID")]
        public int RarityLocaId;                                                                            // the localisation ID

        [JsonProperty("content")]
        public ContentData Content;                                                                         // the item content

        /// <summary>
        /// Converts the whole percent to a fraction: for example 25 becomes 0.25.
        /// </summary>
        [JsonIgnore]
        public float Percent => PercentChance / 100f;                                                       // the percent as a 0.0-1.0 float value
    }

    [Serializable]
    public class ContentData                                                                                // the content of a rarity entry
    {
        [JsonProperty("itemID")]
        public int[] ItemId { get; set; }                                                                   // an array of item id's

        [JsonProperty("currencyType")]
        public string Type { get; set; }                                                                    // the type of currency content
        
        [JsonProperty("amount")]
        public int Amount { get; set; }                                                                     // the amount of the content
    }
    
    [Serializable]
    public class SourceData                                                                                 // the source data per player within the player document
    {   
        [JsonProperty("sourceID")]
        public int SourceId { get; set; }                                                                   // the source ID
        
        [JsonProperty("remainingUses")]
        public int? RemainingUses { get; set; }                                                             // the amount of uses of this source remaining that day
        
        [JsonProperty("costs")]
        public SourceCostData Costs { get; set; }                                                           // costs that can change per player purchase per source
        
        /// <summary>
        /// A raw timestamp value; the unit and epoch are set by the server.
        /// </summary>
        [JsonProperty("lastClaimed")]
        public long LastClaimed { get; set; }                                                               // the no-usages timer for free sources
    }

    [Serializable]
    public class SourceDetails : ISyncType                                                                  // the data source for the sources
    {
        public ID _id { get; set; }
        
        [JsonProperty("sourceID")]
        public int SourceId { get; set; }                                                                   // the source ID
        
        [JsonProperty("vfxID")]
        public int VisualEffectId { get; set; }                                                                   // the visual effect ID
        
        [JsonProperty("usesPerDay")]
        public int? UsesPerDay { get; set; }                                                                // the uses allowed per day                                                               
        
        [JsonProperty("totalDropCount")]
        public int TotalDropCount { get; set; }                                                             // the amount of drops per source entry
        
        [JsonProperty("costs")]
        public SourceCostData Costs { get; set; }                                                           // the costs to open the source
        
        [JsonProperty("tableDistribution")]
        public TableDistribution TableDistribution { get; set; }                                            // the loot table distribution of the source
        
        [JsonProperty("rarityValueDetails")]
        public SourceRarity RarityValueDetails { get; set; }                                                // the rarity value details of the source
    }

    [Serializable]
    public struct SourceRarity
    {
        /// <summary>
        /// Upper bound used to scale the segment values when the meter is built.
        /// </summary>
        [JsonProperty("highestValue")]
        public int HighestValue { get; set; }                                                               // the highest rarity value to build the rarity meter

        [JsonProperty("valueSegments")]
        public Dictionary<string, int> ValueSegments { get; set; }                                          // the rarity value by colour
    }

    [Serializable]
    public class SourceCostData                                                                             // the costs to to open the source
    {
        [JsonProperty("sparks")]
        public int Sparks { get; set; }                                                                     // the cost in sparks
        
        [JsonProperty("credits")]
        public int Credits { get; set; }                                                                    // the cost in credits
        
        [JsonProperty("ticket_1")]
        public int Ticket { get; set; }                                                                     // the cost in tickets
        
        /// <summary>
        /// Null when the source has no free-claim timer.
        /// </summary>
        [JsonProperty("timer")]
        public int? Timer { get; set; }                                                                     // the amount of seconds after the last time selected before you can collect for free
    }

    /// <summary>
    /// Maps string keys to table ID holders, and also carries its own sync ID.
    /// </summary>
    public class TableDistribution : Dictionary<string, TableDistribution.TableId>, ISyncType               // the table distribution and weighted value
    {
        public ID _id { get; set; }
        
        public class TableId
        {
            public int tableId;
        }
    }
}
