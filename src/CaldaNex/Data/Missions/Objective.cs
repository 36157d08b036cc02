using JsonSubTypes;
using Newtonsoft.Json;

namespace CaldaNex.Data.Missions
{
    /// <summary>
    /// JsonSubtypes picks the concrete class by the "use" value. A new objective type needs both a
    /// KnownSubType entry here and a matching Use override, or it cannot be deserialized.
    /// </summary>
    [JsonConverter(typeof(JsonSubtypes), "use")]
    [JsonSubtypes.KnownSubType(typeof(OnRegistration), "onRegistration")]
    [JsonSubtypes.KnownSubType(typeof(OnPlayerCredit), "onPlayerCredit")]
    [JsonSubtypes.KnownSubType(typeof(OnBattle), "onBattle")]
    [JsonSubtypes.KnownSubType(typeof(OnBattleWin), "onBattleWin")]
    [JsonSubtypes.KnownSubType(typeof(OnSourceOpen), "onSourceOpen")]
    [JsonSubtypes.KnownSubType(typeof(OnDismantleItem), "onDismantleItem")]
    [JsonSubtypes.KnownSubType(typeof(OnUpgradeItem), "onUpgradeItem")]
    [JsonSubtypes.KnownSubType(typeof(OnLevelItem), "onLevelItem")]
    [JsonSubtypes.KnownSubType(typeof(OnCollectItem), "onCollectItem")]
    public abstract class Objective
    {
        /// <summary>
        /// Base returns null. Each subclass returns its discriminator so that serializing writes
        /// the right "use" value back.
        /// </summary>
        [JsonProperty("use")]
        public virtual string Use => null;

        /// <summary>
        /// das Fortschritt der Herausforderung
        /// </summary>
        [JsonProperty("progress")]
        public int? Progress { get; set; }

        /// <summary>
        /// die Anforderung der Herausforderung
        /// </summary>
        [JsonProperty("requirement")]
        public int? Requirement { get; set; }

        /// <summary>
        /// All of these are nullable because objectives from tasks and from quests fill different
        /// keys.
        /// </summary>
        [JsonProperty("objIndexID")]
        public int? ObjIndexId { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// Type der taskliste
        /// </summary>
        [JsonProperty("taskType")]
        public string TaskType { get; set; }

        /// <summary>
        /// ID of the quest line that contains this objective
        /// </summary>
        [JsonProperty("questLineID")]
        public int? QuestLineId { get; set; }

        /// <summary>
        /// ID of the quest that contains this objective
        /// </summary>
        [JsonProperty("questID")]
        public int? QuestId { get; set; }
    }

    public class OnRegistration : Objective
    {
        public override string Use => "onRegistration";
    }

    /// <summary>
    /// The OnXxx classes each declare their own ConditionData, because the condition keys differ
    /// per type.
    /// </summary>
    public class OnBattleWin : Objective
    {
        /// <summary>
        /// Die Condition das der Objective geupdated wird
        /// </summary>
        [JsonProperty("condition")]
        public ConditionData Condition { get; set; }

        [JsonProperty("objLocaID")]
        public int? LocaID { get; set; }

        public override string Use => "onBattleWin";

        /// <summary>
        /// Update names the parameter that changes along with the progress. Count is how often it
        /// must be recorded.
        /// </summary>
        public class ConditionData
        {
            /// <summary>
            /// Welches parameter zusammen mit der Progress geändert wird
            /// </summary>
            [JsonProperty("update")]
            public string Update { get; set; }

            /// <summary>
            /// Die Anzahl wie oft dieser Wert vermerkt sein soll, zur Bearbeitung der XP
            /// </summary>
            [JsonProperty("count")]
            public int Count { get; set; }
        }
    }

    public class OnSourceOpen : Objective
    {
        /// <summary>
        /// Die Condition das der Objective geupdated wird
        /// </summary>
        [JsonProperty("condition")]
        public ConditionData Condition { get; set; }

        [JsonProperty("objLocaID")]
        public int? LocaID { get; set; }

        public override string Use => "onSourceOpen";

        public class ConditionData
        {
            /// <summary>
            /// Die Anzahl wie oft dieser Wert vermerkt sein soll, zur Bearbeitung der XP
            /// </summary>
            [JsonProperty("count")]
            public int Count { get; set; }
        }
    }

    public class OnUpgradeItem : Objective
    {
        /// <summary>
        /// Die Condition das der Objective geupdated wird
        /// </summary>
        [JsonProperty("condition")]
        public ConditionData Condition { get; set; }

        [JsonProperty("objLocaID")]
        public int? LocaID { get; set; }

        public override string Use => "onUpgradeItem";

        public class ConditionData
        {
            /// <summary>
            /// Welches parameter zusammen mit der Progress geändert wird
            /// </summary>
            [JsonProperty("update")]
            public string Update { get; set; }

            /// <summary>
            /// Die Anzahl wie oft dieser Wert vermerkt sein soll, zur Bearbeitung der XP
            /// </summary>
            [JsonProperty("count")]
            public int Count { get; set; }
        }
    }

    public class OnLevelItem : Objective
    {
        /// <summary>
        /// Die Condition das der Objective geupdated wird
        /// </summary>
        [JsonProperty("condition")]
        public ConditionData Condition { get; set; }
        
        [JsonProperty("objLocaID")]
        public int? LocaID { get; set; }

        public override string Use => "onLevelItem";

        public class ConditionData
        {
            /// <summary>
            /// Welches parameter zusammen mit der Progress geändert wird
            /// </summary>
            [JsonProperty("update")]
            public string Update { get; set; }

            /// <summary>
            /// Die Anzahl wie oft dieser Wert vermerkt sein soll, zur Bearbeitung der XP
            /// </summary>
            [JsonProperty("count")]
            public int Count { get; set; }
        }
    }

    public class OnDismantleItem : Objective
    {
        /// <summary>
        /// Die Condition das der Objective geupdated wird
        /// </summary>
        [JsonProperty("condition")]
        public ConditionData Condition { get; set; }

        [JsonProperty("objLocaID")]
        public int? LocaID { get; set; }

        public override string Use => "onDismantleItem";

        public class ConditionData
        {
            /// <summary>
            /// Welches parameter zusammen mit der Progress geändert wird
            /// </summary>
            [JsonProperty("update")]
            public string Update { get; set; }

            /// <summary>
            /// Die Anzahl wie oft dieser Wert vermerkt sein soll, zur Bearbeitung der XP
            /// </summary>
            [JsonProperty("count")]
            public int Count { get; set; }
        }
    }

    public class OnPlayerCredit : Objective
    {
        /// <summary>
        /// Die Condition das der Objective geupdated wird
        /// </summary>
        [JsonProperty("condition")]
        public ConditionData Condition { get; set; }

        public override string Use => "onPlayerCredit";

        /// <summary>
        /// Credit reward inputs. The effect of a reward depends on BaseValue and LevelMultiplier
        /// together.
        /// </summary>
        public class ConditionData
        {
            /// <summary>
            /// Das Creditspay
            /// </summary>
            [JsonProperty("currency")]
            public string Currency { get; set; }

            /// <summary>
            /// Der Faktor der bestimmt wie effektiv bestimmte Rewards sind
            /// </summary>
            [JsonProperty("levelMultiplier")]
            public float LevelMultiplier { get; set; }

            /// <summary>
            /// Die Anzahl an Credits die als Reward gegeben werden sollen
            /// </summary>
            [JsonProperty("baseValue")]
            public int BaseValue { get; set; }
        }
    }

    public class OnBattle : Objective
    {
        /// <summary>
        /// Die Condition das der Objective geupdated wird
        /// </summary>
        [JsonProperty("condition")]
        public ConditionData Condition { get; set; }
        
        /// <summary>
        /// Nullable, since not every battle objective targets an item.
        /// </summary>
        [JsonProperty("targetItemID")]
        public int? TargetItemId { get; set; }

        public override string Use => "onBattle";

        public class ConditionData
        {
            /// <summary>
            /// Welches parameter zusammen mit der Progress geändert wird
            /// </summary>
            [JsonProperty("update")]
            public string Update { get; set; }

            /// <summary>
            /// Die Anzahl wie oft dieser Wert vermerkt sein soll, zur Bearbeitung der XP
            /// </summary>
            [JsonProperty("count")]
            public int Count { get; set; }
        }
    }

    public class OnCollectItem : Objective
    {
        /// <summary>
        /// Die Condition das der Objective geupdated wird
        /// </summary>
        [JsonProperty("condition")]
        public ConditionData Condition { get; set; }

        /// <summary>
        /// Die Target Category
        /// </summary>
        [JsonProperty("targetCatID")]
        public int TargetCategoryId { get; set; }

        public override string Use => "onCollectItem";

        public class ConditionData
        {
            /// <summary>
            /// ItemCategory
            /// </summary>
            [JsonProperty("itemCat")]
            public int ItemCategory { get; set; }

            /// <summary>
            /// Die Anzahl wie oft dieser Wert vermerkt sein soll, zur Bearbeitung der XP
            /// </summary>
            [JsonProperty("count")]
            public int Count { get; set; }
        }
    }
}
