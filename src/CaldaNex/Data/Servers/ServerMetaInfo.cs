/*
 * Segment name with an integer size, read from the segment and size keys.
 */
using Newtonsoft.Json;

namespace CaldaNex.Data.Servers
{
    public class ServerMetaInfo
    {
        [JsonProperty ("segment")]
        public string Segment { get; set;}
        
        [JsonProperty ("size")]
        public int Size { get; set; }
    }
}
