/*
 * Maps an arena reservation that pairs the player with an opponent, along with board size, battle
 * mode and timestamps. Only the id has an explicit key, "_id". The other properties bind by name,
 * and Json.NET matches names without regard to case when it reads.
 */
using CaldaNex.Data.Cloudsync;
using Newtonsoft.Json;

namespace CaldaNex.Data.Player
{
    [System.Serializable]
    [JsonObject]
    public class Reservation
    {
        [JsonProperty("_id")]
        public ID id { get; set; }

        public string lbPath { get; set; }
        public string lbShortCode { get; set; }
        public string playerID { get; set; }
        public string playerUserName { get; set; }
        public string playerInstanceID { get; set; }
        public int Rank { get; set; }

        public string opponentID { get; set; }
        public string opponentUserName { get; set; }
        public string opponentInstanceID { get; set; }
        public int opponentRank { get; set; }

        // System Relevant data
        public int mapID { get; set; }
        public int colCount { get; set; }
        public int rowCount { get; set; }
        public int battleMode { get; set; }
        public string squadViewingPermissions { get; set; }

        public long expiryDate { get; set; }
        public long createdAt { get; set; }
    }
}
