using System;
using Newtonsoft.Json;

namespace CaldaNex.Data.Player
{
    /// <summary>
    /// Speichert Status, E-Mail und Zeitstempel
    /// </summary>
    [Serializable]
    [JsonObject]
    public class PlayerEmail
    {
        /// <summary>
        /// Die E-Mail des Spielers
        /// </summary>
        [JsonProperty("email")]
        public string Email { get; set; }
        
        /// <summary>
        /// Der Status der E-Mail. Siehe <see cref="PlayerEmail.State"/>.
        /// </summary>
        [JsonProperty("status")]
        public string Status { get; set; }
        
        /// <summary>
        /// Time the email was added. It is null if the server sent none.
        /// </summary>
        [JsonProperty("date_added")]
        public long? AddedDate { get; set; }

        /// <summary>
        /// Wird von gameSparks als verifiziert angesehen?
        /// </summary>
        public bool IsVerified => Status.Equals(State.Verified, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Mögliche Status einer E-Mail-Eintragung.
        /// </summary>
        public class State
        {
            /// <summary>
            /// The comparison against Status ignores case, so "Verified" also counts as verified.
            /// </summary>
            public const string Pending = "pending";
            public const string Verified = "verified";
            public const string Unverified = "unverified";
        }
    }
}
