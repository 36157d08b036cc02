/*
 * Maps one news highlight from JSON, including an end date that arrives nested in an object under
 * a "$date" key.
 */
using System;
using Newtonsoft.Json;

namespace CaldaNex.Data.News
{
    public class Highlight
    {
        [JsonProperty("type")]
        public string type { get; set; }
        [JsonProperty("locaID")]
        public string locaID { get; set; }
        [JsonProperty("order")]
        public int order { get; set; }
        [JsonProperty("endDate")]
        public Test endDate { get; set; }

        /// <summary>
        /// Wrapper that matches the nested end date shape; date stays null when the key is absent.
        /// </summary>
        public class Test {
            [JsonProperty("$date")]
            public DateTime? date { get; set; }
        }
    }
}
