/*
 * Maps the server's reply after a template squad is submitted. It returns the resulting squad, a
 * message, a new-squad flag and the units that were rejected. Each rejection log gives a unit
 * index, type, error code and extra detail.
 */
using System.Collections.Generic;
using CaldaNex.Data.Squads;

namespace CaldaNex.Data.Responses
{
    [Newtonsoft.Json.JsonObject]
    public class SubmitTemplateSquadResponse : GSResponse
    {
        [Newtonsoft.Json.JsonProperty("response")]
        public Data Response { get; set; }

        [Newtonsoft.Json.JsonProperty("currentSquad")]
        public Squad CurrentSquad { get; set; }

        [Newtonsoft.Json.JsonObject]
        public class Data
        {
            [Newtonsoft.Json.JsonProperty("message")]
            public string Message { get; set; }

            [Newtonsoft.Json.JsonProperty("isNewSquad")]
            public bool IsNewSquad { get; set; }

            /// <summary>
            /// The hyphenated JSON keys here can only bind through these attributes, because a C#
            /// name cannot contain a hyphen.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("invalid-units")]
            public List<int> InvalidUnits { get; set; }

            [Newtonsoft.Json.JsonProperty("invalid-unit-logs")]
            public InvalidUnitLogs[] InvalidUnitLogs { get; set; }
        }

        [Newtonsoft.Json.JsonObject]
        public class InvalidUnitLogs
        {
            /// <summary>
            /// This index refers to a unit's position in the submitted squad.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("unitIndex")]
            public int UnitIndex { get; set; }

            [Newtonsoft.Json.JsonProperty("type")]
            public string Type { get; set; }

            [Newtonsoft.Json.JsonProperty("errorCode")]
            public string ErrorCode { get; set; }

            [Newtonsoft.Json.JsonProperty("additional")]
            public Additional Additional { get; set; }
        }

        [Newtonsoft.Json.JsonObject]
        public class Additional
        {
            /// <summary>
            /// Stays null when the rejection does not involve a specific item.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("itemID")]
            public int? ItemId { get; set; }

            [Newtonsoft.Json.JsonProperty("message")]
            public string Message { get; set; }
        }
    }
}
