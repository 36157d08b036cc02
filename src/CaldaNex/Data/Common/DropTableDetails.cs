/*
 * Carries a drop table's remaining uses, its last use time and an optional seconds-remaining
 * count, bound to camel-case JSON keys by Newtonsoft.Json.
 */
using Newtonsoft.Json;

namespace CaldaNex.Data.Common
{
    [System.Serializable]
    public class DropTableDetails
    {
        [JsonProperty("usesLeft")]
        public int UsesLeft { get; set; }

        [JsonProperty("lastUse")]
        public long LastUse { get; set; }

        [JsonProperty("secondsRemaining")]
        public long? SecondsRemaining { get; set; }
    }
}
