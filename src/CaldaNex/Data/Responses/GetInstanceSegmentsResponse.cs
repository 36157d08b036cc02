/*
 * Response pairing the server segments from instance_segments with segment metadata from
 * instance_metaData, as two separate arrays.
 */
using CaldaNex.Data.Servers;
using Newtonsoft.Json;

namespace CaldaNex.Data.Responses
{
    public class GetInstanceSegmentsResponse : GSResponse
    {
        [JsonProperty("instance_segments")]
        public ServerInfo[] Segments { get; set; }
        [JsonProperty("instance_metaData")]
        public ServerMetaInfo[] MetaData { get; set; }
    }
}
