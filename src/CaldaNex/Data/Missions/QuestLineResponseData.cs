using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace CaldaNex.Data.Missions
{
    /// <summary>
    /// Represents a quest line loaded from the server
    /// </summary>
    public class QuestLineData
    {
        /// <summary>
        /// Raw state string, read through State. It is private so callers only see the enum.
        /// </summary>
        [JsonProperty("state")]
        private string _state;

        /// <summary>
        /// Quest-line ID
        /// </summary>
        [JsonProperty("questLineID")]
        public int Id { get; set; }

        /// <summary>
        /// Localization Id
        /// </summary>
        [JsonProperty("locaID")]
        public int LocalizationId { get; set; }

        /// <summary>
        /// Tags that used for filtering quest lines
        /// </summary>
        [JsonProperty("tags")]
        public string[] Tags { get; set; }

        /// <summary>
        /// IDs of quests that belongs to this quest line
        /// </summary>
        [JsonProperty("questIDs")]
        public int[] QuestIds { get; set; }

        /// <summary>
        /// Quests data
        /// </summary>
        [JsonProperty("quests")]
        public QuestCollection QuestCollection { get; set; }

        /// <summary>
        /// Current quest index
        /// </summary>
        [JsonProperty("currentIndex")]
        public int? CurrentIndex { get; set; }

        /// <summary>
        /// Is the quest line completed?
        /// </summary>
        [JsonProperty("complete")]
        public bool? IsCompleted { get; set; }

        /// <summary>
        /// Start date for upcoming quest line in milliseconds since epoch
        /// It's only used for 'upcoming' state
        /// </summary>
        [JsonProperty("upcomingDate")]
        public long UpcomingDate { get; set; }
        
        /// <summary>
        /// Start date for quest line in milliseconds since epoch
        /// </summary>
        [JsonProperty("startDate")]
        public long StartDate { get; set; }

        /// <summary>
        /// End date for quest line in milliseconds since epoch
        /// </summary>
        [JsonProperty("endDate")]
        public long EndDate { get; set; }

        /// <summary>
        /// Date when quest line became 'ended' in milliseconds since epoch
        /// </summary>
        [JsonProperty("expiredDate")]
        public long ExpireDate { get; set; }

        /// <summary>
        /// Quest line state, read from the server's state value
        /// </summary>
        [JsonIgnore]
        public QuestLineState State
        {
            // Maps the raw string on every read. The match is case-sensitive, and any other value,
            // including null, throws.
            get
            {
                switch (_state)
                {
                    case "upcoming":
                        return QuestLineState.Upcoming;
                    case "open":
                        return QuestLineState.Open;
                    case "active":
                        return QuestLineState.Active;
                    case "ended":
                        return QuestLineState.Ended;
                    default:
                        throw new Exception($"Quest line state {_state} for quest line id {Id} is invalid!");
                }
            }
        }
    }

    /// <summary>
    /// Quests keyed by quest id string. It extends Dictionary so Newtonsoft reads the JSON object
    /// directly.
    /// </summary>
    public class QuestCollection : Dictionary<string, QuestData>
    {
    }
}
