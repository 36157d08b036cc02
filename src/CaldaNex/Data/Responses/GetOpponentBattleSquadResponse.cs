/*
 * Response holding the opponent's Squad.Battle, read from the hyphenated key defensive-squad.
 */
using CaldaNex.Data.Squads;
using Newtonsoft.Json;

namespace CaldaNex.Data.Responses
{
    public class GetOpponentBattleSquadResponse : GSResponse
    {
        [JsonProperty("defensive-squad")]
        public Squad.Battle DefensiveSquad { get; set; }
    }
}
