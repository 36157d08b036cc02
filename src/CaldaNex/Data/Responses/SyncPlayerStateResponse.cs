using CaldaNex.Data.Characters;
using CaldaNex.Data.Common;
using CaldaNex.Data.Missions;
using CaldaNex.Data.Player;
using Newtonsoft.Json;

namespace CaldaNex.Data.Responses
{
    /// <summary>
    /// Full player-state snapshot. Each block arrives as a separate top-level key in the server
    /// reply.
    /// </summary>
    public class SyncPlayerStateResponse : GSResponse
    {
        /// <summary>
        /// Daten des Charakters
        /// </summary>
        [JsonProperty("characterData")]
        public CharacterData CharacterData { get; set; }

        /// <summary>
        /// Daten zu den General Tasks
        /// </summary>
        [JsonProperty("generalTasks")]
        public GeneralTasksData GeneralTasksData { get; set; }

        /// <summary>
        /// Daten zu den Daily Tasks
        /// </summary>
        [JsonProperty("dailyTasks")]
        public TasksDetails DailyTasks { get; set; }

        /// <summary>
        /// Daten zu den Daily Content
        /// </summary>
        [JsonProperty("challenges")]
        public DailyChallenges[] DailyChallenges { get; set; }

        /// <summary>
        /// Data about synced Metas
        /// </summary>
        [JsonProperty("metaList")]
        public MetaList MetaList { get; set; }

        /// <summary>
        /// Die Anzahl an Sekunden, bis der Server resetted
        /// </summary>
        [JsonProperty("secsToInstanceReset")]
        public long SecondsToInstanceReset { get; set; }

        /// <summary>
        /// Server-driven feature switches, delivered with the same state sync as the rest.
        /// </summary>
        [JsonProperty("featureSettings")]
        public FeatureSettings FeatureSettings { get; set; }
    }
}
