/*
 * Maps one timer entry: a last-use timestamp as a long and a use count.
 */
using Newtonsoft.Json;

namespace CaldaNex.Data.Player
{
    public class GsTimer
    {
        [JsonProperty("last_use")]
        public long LastUse { get; set; }

        [JsonProperty("uses")]
        public int Uses { get; set; }
    }
}
