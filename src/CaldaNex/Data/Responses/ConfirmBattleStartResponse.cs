/*
 * Battle-start confirmation holding the winning team, the battle data from battleJSON, the battle
 * ID, both team averages and a round-limit flag.
 */
using CaldaNex.Data.Battle;
using Newtonsoft.Json;

namespace CaldaNex.Data.Responses
{
    public class ConfirmBattleStartResponse : GSResponse
    {
        [JsonProperty("winningTeam")]
        public int WinningTeam { get; set; }
        
        [JsonProperty("battleJSON")]
        public BattleData BattleData;

        [JsonProperty("battleID")]
        public string BattleID { get; set; }

        [JsonProperty("attackerAverage")]
        public float AttackerAverage;

        [JsonProperty("defenderAverage")]
        public float DefenderAverage;

        /// <summary>
        /// Nullable, so a missing key stays null and can be told apart from an explicit false.
        /// </summary>
        [JsonProperty("maxRoundsReached")]
        public bool? MaxRoundsReached;
    }

}
