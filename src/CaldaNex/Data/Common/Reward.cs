/*
 * Declares a polymorphic reward hierarchy for JSON. JsonSubtypes reads the "type" field and builds
 * CurrencyReward for "currency", ItemReward for "item", and NewTaskReward or CompensationReward
 * for "newTask" or "compensation". Each shown subtype overrides Type with its own tag, so
 * serialized output carries the same discriminator back.
 */
using JsonSubTypes;
using Newtonsoft.Json;

namespace CaldaNex.Data.Common
{
    [JsonConverter(typeof(JsonSubtypes), "type"), JsonSubtypes.KnownSubType(typeof(CurrencyReward), "currency"), JsonSubtypes.KnownSubType(typeof(ItemReward), "item"),
     JsonSubtypes.KnownSubType(typeof(NewTaskReward), "newTask"), JsonSubtypes.KnownSubType(typeof(CompensationReward), "compensation")]
    public abstract class Reward
    {
        [JsonProperty("type")]
        public virtual string Type => null;

        [JsonProperty("rarityValueLocaID")]
        public int? RarityRoll { get; set; }
    }

    public class CurrencyReward : Reward
    {
        /// <summary>
        /// Named values for CurrencyType, which is a plain string, so the JSON is not limited to
        /// these three values.
        /// </summary>
        public const string CurrencyType_Credits = "credits";
        public const string CurrencyType_Sparks = "sparks";
        public const string CurrencyType_Xp = "xp";
        
        public override string Type => "currency";

        [JsonProperty("currencyType")]
        public string CurrencyType { get; set; }
        
        [JsonProperty("amount")]
        public int Amount { get; set; }
        
        /// <summary>
        /// Nullable, so a missing or null "levelMod" stays null rather than becoming 0.
        /// </summary>
        [JsonProperty("levelMod")]
        public float? LevelModifier { get; set; }
    }
    
    public class ItemReward : Reward
    {
        public override string Type => "item";

        [JsonProperty("itemID")]
        public int Id { get; set; }

        [JsonProperty("itemCount")]
        public int Count { get; set; }
        
        [JsonProperty("level")]
        public int Level { get; set; }
    }
}
