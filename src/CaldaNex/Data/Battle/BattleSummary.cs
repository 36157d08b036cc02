/*
 * Newtonsoft JSON models for a finished battle summary and each side's player.
 */
using System;
using System.Linq;
using CaldaNex.Data.Characters;
using Newtonsoft.Json;

namespace CaldaNex.Data.Battle
{
	[Newtonsoft.Json.JsonObject]
	public class PlayerSummary
	{
		[Newtonsoft.Json.JsonProperty("playerID")]
		public string PlayerID { get; set; }
		[Newtonsoft.Json.JsonProperty("name")]
		public string Name { get; set; }
		[Newtonsoft.Json.JsonProperty("level")]
		public int Level { get; set; }
		[Newtonsoft.Json.JsonProperty("rankBefore")]
		public int RankBefore { get; set; }
		[Newtonsoft.Json.JsonProperty("team")]
		public Team Team { get; set; }
		[Newtonsoft.Json.JsonProperty("average")]
		public float Average { get; set; }

		/// <summary>
		/// Excluded from JSON. It strips everything from the first '#' on: "Nova#1234" gives
		/// "Nova". If '#' is at index 0 or absent, or the name is null or whitespace, Name is
		/// returned unchanged.
		/// </summary>
		[Newtonsoft.Json.JsonIgnore]
		public string NameWithoutNumber
		{
			get
			{
				if (string.IsNullOrWhiteSpace(Name))
				{
					return Name;
				}

				var charIndex = Name.IndexOf('#');
				return (charIndex > 0) ? Name.Substring(0, charIndex) : Name;
			}
		}
	}

	[Newtonsoft.Json.JsonObject]
	public class BattleSummary
	{
		[Newtonsoft.Json.JsonProperty("battleID")]
		public string BattleID { get; set; }

		[Newtonsoft.Json.JsonProperty("lbShortCode")]
		public string LbShortCode { get; set; }

		[Newtonsoft.Json.JsonProperty("winningPlayerID")]
		public string WinningPlayerID { get; set; }

		/// <summary>
		/// Private, but JsonProperty lets Newtonsoft fill it from "createdAt".
		/// </summary>
		[JsonProperty("createdAt")]
		private SimpleJson2.JsonObject createdAtObject { get; set; }

		/// <summary>
		/// Takes the first value of the createdAt object and unboxes it. That value must be a boxed
		/// DateTime, and the object must have been deserialized.
		/// </summary>
		public DateTime CreatedAt
		{
			get
			{
				return (DateTime)createdAtObject.Values.FirstOrDefault();
			}
		}

		[Newtonsoft.Json.JsonProperty("attacker")]
		public PlayerSummary Attacker { get; set; }
		[Newtonsoft.Json.JsonProperty("defender")]
		public PlayerSummary Defender { get; set; }
	}
}
