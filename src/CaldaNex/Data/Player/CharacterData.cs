/*
 * Maps the server's JSON for one character on one instance, covering level, balances, squads,
 * timers, leaderboard history, the arena reservation and inventory. Nullable members such as
 * LastPlayDate, ClipsTotal and the squad limits stay null when the server leaves them out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Data.Characters;
using CaldaNex.Data.Common;
using CaldaNex.Data.Equipment;
using CaldaNex.Data.Leaderboard;
using CaldaNex.Data.Squads;
using Newtonsoft.Json;

namespace CaldaNex.Data.Player
{
    [Serializable]
    [JsonObject]
    public class CharacterData
    {
        /// <summary>
        /// Stored as a raw long timestamp with no conversion.
        /// </summary>
        [JsonProperty("created")]
        public long CreatedDate { get; set; }

        [JsonProperty("instance")]
        public string Instance { get; set; }

        /// <summary>
        /// Letzter Login auf der Instanz.
        /// Bei neuen Logins bleibt dieses Feld leer.
        /// </summary>
        [JsonProperty("lastPlay")]
        public long? LastPlayDate { get; set; }

        [JsonProperty("level")]
        public long Level { get; set; }

        [JsonProperty("xpToNextLevel")]
        public long XpToNextLevel { get; set; }

        [JsonProperty("team")]
        public Team Team { get; set; }

        [JsonProperty("clipsTotal")]
        public int? ClipsTotal { get; set; }

        /// <summary>
        /// The JSON key "maxSquads" binds to a property with a different name, so searches by key
        /// will not find this name.
        /// </summary>
        [JsonProperty("maxSquads")]
        public int? AvailableSquadsCount { get; set; }

        [JsonProperty("maxUnitPerSquad")]
        public int? MaxUnitPerSquad { get; set; }

        [JsonProperty("balances")]
        public GSBalance Balances { get; set; }

        /// <summary>
        /// Keyed by string, and each entry records the last use time and the use count.
        /// </summary>
        [JsonProperty("sourceTimers")]
        public Dictionary<string, GsTimer> SourceTimers { get; set; }

        [JsonProperty("displayName")]
        public string Name { get; set; }

        [JsonProperty("lbHistory")]
        public LeaderboardHistory LeaderboardHistory { get; set; }

        [JsonProperty("battleSquads")]
        public List<Squad> BattleSquads { get; set; }

        /// <summary>
        /// This and Reservation are public fields rather than properties; the JsonProperty
        /// attribute still binds them.
        /// </summary>
        [JsonProperty("templateSquads")]
        public List<Squad> TemplateSquads;

        [JsonProperty("reservations")]
        public Reservation Reservation;

        /// <summary>
        /// Packed Squad ID from LB for Arena
        /// </summary>
        [JsonProperty("defensiveSquads")]
        public DefensiveSquads DefensiveSquads { get; set; }

        [JsonProperty("inventory")]
        public InventoryData InventoryData { get; set; }
    }

    /// <summary>
    /// Binds the JSON key "LB_arenaLeaderboard" to a nullable int, which stays null when the key is
    /// missing.
    /// </summary>
    public class DefensiveSquads
    {
        [JsonProperty("LB_arenaLeaderboard")]
        public int? ArenaLeaderboard { get; set; }
    }
}
