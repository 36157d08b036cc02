/*
 * Models arena leaderboard data read from JSON: per-arena state with freeze details and a rank
 * history, a dictionary of that state keyed by arena name, and ranked Position entries with a
 * display-name helper.
 */
using System;
using System.Collections.Generic;
using CaldaNex.Data.Characters;
using Newtonsoft.Json;

namespace CaldaNex.Data.Leaderboard {
    public class ArenaLeaderboard
    {
        [JsonProperty("claimedDailyBonus")] public long ClaimedDailyBonus { get; set; }

        [JsonProperty("isFrozen")] public bool IsFrozen { get; set; }

        [JsonProperty("frozenDetails")] public FrozenDetails FrozenDetails { get; set; }
        
        [JsonProperty("rankChanges")] public RankChange[] RankChanges { get; set; }

        /// <summary>
        /// Starts RankChanges as an empty array, so a payload without rankChanges still yields an
        /// array to iterate.
        /// </summary>
        public ArenaLeaderboard()
        {
            RankChanges = new RankChange[0];
        }
    }

    public class FrozenDetails
    {
        [JsonProperty("rank")] public int? Rank { get; set; }
        [JsonProperty("startDate")] public long? StartDate { get; set; }
        [JsonProperty("endDate")] public long? EndDate { get; set; }
    }

    /// <summary>
    /// The constructor pre-adds an empty entry under arenaLeaderboard; the ArenaLeaderboard
    /// property returns null only if that key has been removed.
    /// </summary>
    public class LeaderboardHistory : Dictionary<string,ArenaLeaderboard>
    {
        private const string defaultArena = "arenaLeaderboard";
        
        public ArenaLeaderboard ArenaLeaderboard =>
            !ContainsKey(defaultArena) ? null : this[defaultArena];
        
        public LeaderboardHistory() {
            this.Add(defaultArena, new ArenaLeaderboard());
        }
    }
    
    public class Position
    {
        [JsonProperty("userId")] public string PlayerId { get; set; }
        [JsonProperty("characterName")] public string Name { get; set; }

        /// <summary>
        /// Cuts the name at the first #: Nova#1234 gives Nova, a name with no # or one starting
        /// with # comes back whole, and a blank name is returned unchanged.
        /// </summary>
        [JsonIgnore]
        public string NameWithoutNumber
        {
            get
            {
                if (string.IsNullOrWhiteSpace(Name))
                {
                    return Name;
                }

                var i = Name.IndexOf('#');

                return i <= 0 ? Name : Name.Substring(0, i);
            }
        }
        
        [JsonProperty("playerRank")] public int Rank { get; set; }
        [JsonProperty("instance")] public string Instance { get; set; }
        /// <summary>
        /// Nullable, so an entry without a when value stays null.
        /// </summary>
        [JsonProperty("when")] public DateTime? When { get; set; }
        [JsonProperty("userName")] public string UserName { get; set; }
        [JsonProperty("avgStarRating")] public float Average { get; set; }
        [JsonProperty("pilotID")] public int Pilot { get; set; }
        [JsonProperty("guardID")] public int Guard { get; set; }

        [JsonProperty("teams")] public Team Team { get; set; }
        [JsonProperty("playerLevel")] public int Level { get; set; }
    }
    
    public class RankChange
    {
        [JsonProperty("logDate")] public long? LogDate { get; set; }
        [JsonProperty("rank")] public int? Rank { get; set; }
    }
}
