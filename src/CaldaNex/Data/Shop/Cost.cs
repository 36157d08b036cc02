/*
 * Holds a product cost in credits and sparks read from JSON, plus two price fields that JSON
 * serialisation never reads or writes.
 */
using System;
using Newtonsoft.Json;

namespace CaldaNex.Data.Shop
{
    [Serializable]
    [JsonObject]
    public struct Cost
    {
        [JsonProperty("credits")]
        public int? Credits { get; set; }

        [JsonProperty("sparks")]
        public int? Sparks { get; set; }

        [JsonIgnore]
        public string Price { get; set; }
        [JsonIgnore]
        public Decimal DecimalPrice { get; set; }
    }
}
