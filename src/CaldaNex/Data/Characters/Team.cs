/*
 * Serializable team reference holding an id and a display name, bound to the JSON keys id and
 * teamName.
 */
using Newtonsoft.Json;

namespace CaldaNex.Data.Characters
{
    [JsonObject]
    [System.Serializable]
    public class Team
    {
        [JsonProperty("teamName")]
        public string Name { get; set; }

        [JsonProperty("id")]
        public string Id { get; set;  }

        /// <summary>
        /// For example, Name Alpha gives [Alpha]. A null, empty or whitespace name gives an empty
        /// tag, as for Team.Empty.
        /// </summary>
        [JsonIgnore] 
        public string Tag => !string.IsNullOrWhiteSpace(Name) ? $"[{Name}]" : string.Empty;

        /// <summary>
        /// Each access builds a new instance, so two Empty results are never the same reference.
        /// </summary>
        public static Team Empty => new Team()
        {
            Id = string.Empty,
            Name = string.Empty
        };
    }
}
