/*
 * Source response that accepts either a single sourceDetails object or a sourceList array. Both
 * fill SourceData, so if both keys arrive, the one read last wins.
 */
using CaldaNex.Data.Source;
using Newtonsoft.Json;

namespace CaldaNex.Data.Responses
{
    public class GetSourceDetailsResponse : GSResponse
    {
        [JsonProperty("sourceDetails")]
        private SourceData SourceDetail { set => SourceData = new [] {value}; }

        [JsonProperty("sourceList")] 
        public SourceData[] SourceData { get; set; }
    }
}
