/*
 * Authentication payload holding two platform version strings, a LocaVersion number, the MetaList,
 * feature settings and player flags. Unlike the other responses here, it does not derive from
 * GSResponse, so balances and the other shared fields are absent.
 */
using Newtonsoft.Json;

namespace CaldaNex.Data.Responses
{
    [JsonObject]
    public class CustomAuthenticationResponse
    {
        [JsonProperty("androidVersion")]
        public string AndroidVersion { get; set; }

        [JsonProperty("iosVersion")] 
        public string IosVersion { get; set; }
        
        /// <summary>
        /// A plain int, so a missing key leaves 0.
        /// </summary>
        [JsonProperty("locaVersion")]
        public int LocaVersion { get; set; }

        [JsonProperty("metaList")]
        public MetaList MetaList { get; set; }
        
        [JsonProperty("featureSettings")]
        public FeatureSettings FeatureSettings { get; set; }
        
        [JsonProperty("playerFlags")]
        public GsPlayerFlags PlayerFlags { get; set; }
    }
}
