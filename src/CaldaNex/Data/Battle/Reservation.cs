/*
 * Reservation request for a battle. Each property maps to a camelCase JSON name, such as PlayerId
 * to "playerID" and BattleModeId to "battleMode".
 */
using Newtonsoft.Json;

namespace CaldaNex.Data.Battle
{
    public class Reservation
    {
        [JsonProperty("playerID")]
		public string PlayerId { get; set; }
        
		[JsonProperty("opponentID")]
		public string OpponentId { get; set; }
        
		[JsonProperty("mapID")]
		public int MapId { get; set; }
        
		[JsonProperty("battleMode")]
		public int BattleModeId { get; set; }

		[JsonProperty("debugData")]
		public ReservationDebugData DebugData { get; set; }
	}
}
