using System;
using System.Collections.Generic;
using CaldaNex.Data.Characters;
using Newtonsoft.Json;

namespace CaldaNex.Data.Player
{
    /// <summary>
    /// Account with all of its characters. PlayerInstances is keyed by instance id.
    /// </summary>
    [Serializable]
    [JsonObject]
    public class PlayerAccount
    {
        /// <summary>
        /// Die Spieler ID des Spieledokuments
        /// </summary>
        [JsonProperty("playerID")]
        public string PlayerId { get; set; }

        /// <summary>
        /// Das Spieler Dokument
        /// </summary>
        [JsonProperty("playerDoc")]
        public Document PlayerDocument { get; set; }

        /// <summary>
        /// Die Liste aller Charaktere des Spielers
        /// </summary>
        [JsonProperty("playerInstances")]
        public Dictionary<string, CharacterOverview> PlayerInstances { get; set; }

        /// <summary>
        /// Der Charakter, mit dem der Spieler gerade eingeloggt ist
        /// </summary>
        public CharacterOverview CurrentInstance
        {
            // Looks up the active instance id in PlayerInstances. It throws KeyNotFoundException
            // if that id is not a key, and NullReferenceException if PlayerDocument or
            // PlayerInstances is null.
            get { return PlayerInstances[PlayerDocument.ActiveInstance]; }
        }

        [Serializable]
        [JsonObject]
        public class Document
        {
            /// <summary>
            /// Der angezeigte Name des Spieleraccounts
            /// </summary>
            [JsonProperty("userName")]
            public string UserName { get; set; }

            /// <summary>
            /// Die E-Mail und der Status
            /// </summary>
            [JsonProperty("playerEmail")]
            public PlayerEmail PlayerEmail { get; set; }

            /// <summary>
            /// Die ID des Charakters
            /// </summary>
            [JsonProperty("activeInstance")]
            public string ActiveInstance { get; set; }

            /// <summary>
            /// These lowercase members keep their JSON names, and null means the server did not
            /// send a value.
            /// </summary>
            [JsonProperty("created")]
            public long? created { get; set; }

            [JsonProperty("lastLogin")]
            public long? lastLogin { get; set; }

            [JsonProperty("accountSettings")]
            public AccountSettings AccountSettings { get; set; }
        }
    }
}
