/*
 * Feature settings keyed by string. Each entry has a minimum level, which is 0 when minLevel is
 * absent, and a nullable active flag that stays null when isActive is missing.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CaldaNex.Data.Responses
{
    public class FeatureSettings : Dictionary<string, FeatureSetting> { }

    [JsonObject]
    public class FeatureSetting
    {
        [JsonProperty("minLevel", DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public int MinimumLevel { get; set; }
        [JsonProperty("isActive")]
        public bool? IsActive { get; set; }
    }
}
