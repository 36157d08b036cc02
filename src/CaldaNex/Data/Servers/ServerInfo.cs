/*
 * Server instance entry read from JSON. Several keys differ from their property names, so a
 * renamed property must keep its JsonProperty to stay mapped.
 */
using Newtonsoft.Json;

namespace CaldaNex.Data.Servers
{
    public class ServerInfo
    {
        [JsonProperty ("instanceID")]
        public string InstanceId { get; set; }

        [JsonProperty ("segment")]
        public string Segment { get; set;}

        /// <summary>
        /// shardId maps to Id and shardName maps to DisplayName; neither maps to InstanceId or
        /// Segment.
        /// </summary>
        [JsonProperty ("shardId")]
        public int Id { get; set; }

        [JsonProperty ("shardName")]
        public string DisplayName { get; set; }

        [JsonProperty ("currentPlayers")]
        public int CurrentPlayers { get; set; }

        [JsonProperty ("maxPlayers")]
        public int MaxPlayers { get; set; }

        [JsonProperty ("country")]
        public string Country { get; set; }

        /// <summary>
        /// Kept as a raw long, with no date conversion here.
        /// </summary>
        [JsonProperty ("creationDate")]
        public long CreationDate { get; set; }

        [JsonProperty ("status")]
        public string Status { get; set; }

		[JsonProperty ("tags")]
		public string[] Tags { get; set; }

    }
}
