/*
 * Deserialises, via Newtonsoft.Json, a payload carrying server segment entries and a separate
 * metadata array.
 */
using Newtonsoft.Json;

namespace CaldaNex.Data.Servers
{
    public class SegmentInfo
    { 
        [JsonProperty("instance_segments")]
        public ServerInfo[] Segments { get;set;}

        [JsonProperty("instance_metaData")]
        public ServerMetaInfo[] MetaData { get; set; }
    }
}
