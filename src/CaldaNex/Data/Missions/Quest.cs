/*
 * Shapes quest data read from JSON. QuestData carries a quest with its progress and open or
 * complete state, while QuestDataSynced carries the synced definition with a live flag. Both hold
 * polymorphic requirement and restriction lists that JsonSubtypes resolves by their type key.
 * QuestModifiedPayload reports a change to one quest's progress and completion.
 */
using CaldaNex.Data.Cloudsync;
using CaldaNex.Data.Common;
using Newtonsoft.Json;
using UnityEngine;
using JsonSubTypes;
using System;
using JetBrains.Annotations;


namespace CaldaNex.Data.Missions
{
    public class QuestData
    {
        public ID _id { get; set; }

        [JsonProperty("questID")] public int Id { get; set; }

        [JsonProperty("locaID")] public int LocalizationId { get; set; }

        [JsonProperty("isSecret")] public bool? IsSecret { get; set; }

        [JsonProperty("restrictions")] public RestrictionData[] Restrictions { get; set; }

        [JsonProperty("requirements")] public RequirementData[] Requirements { get; set; }

        [JsonProperty("rewards")] public Common.Reward[] Rewards { get; set; }

        [JsonProperty("progress")] public int Progress { get; set; }

        /// <summary>
        /// RequirementCount maps to the requirement key and is separate from the Requirements list
        /// above.
        /// </summary>
        [JsonProperty("requirement")] public int RequirementCount { get; set; }

        [JsonProperty("open")] public bool IsOpen { get; set; }

        [JsonProperty("complete")] public bool IsComplete { get; set; }

    }

    public class QuestDataSynced : ISyncType
    {
        public ID _id { get; set; }

        [JsonProperty("questID")] public int Id { get; set; }

        [JsonProperty("isLive")]
        [CanBeNull]
        public bool? IsLive { get; set; }

        [JsonProperty("locaID")] public int LocaId { get; set; }

        [JsonProperty("isSecret")]
        [CanBeNull]
        public bool? IsSecret { get; set; }

        [JsonProperty("restrictions")] public RestrictionData[] Restrictions { get; set; }

        [JsonProperty("requirements")] public RequirementData[] Requirements { get; set; }

        [JsonProperty("rewards")] public Common.Reward[] Rewards { get; set; }
    }

    /// <summary>
    /// JsonSubtypes reads the type key to pick the subclass: objective builds
    /// ObjectiveRequirementData and challenge builds ChallengeRequirementData. The base is
    /// abstract, so it cannot be created itself.
    /// </summary>
    [JsonConverter(typeof(JsonSubtypes), "type")]
    [JsonSubtypes.KnownSubType(typeof(ObjectiveRequirementData), "objective")]
    [JsonSubtypes.KnownSubType(typeof(ChallengeRequirementData), "challenge")]
    public abstract class RequirementData
    {
        [JsonProperty("type")] public virtual string Type { get; set; }

        [JsonProperty("complete")] public bool IsCompleted { get; set; }
    }

    public class ObjectiveRequirementData : RequirementData
    {
        /// <summary>
        /// Only the getter is overridden, so Type always reads objective here whatever was
        /// assigned, and that fixed value is what gets written out.
        /// </summary>
        public override string Type => "objective";
        
        [JsonProperty("objective")]
        public Objective Objective { get; set; }

        /// <summary>
        /// ObjectiveLocaId and Progress are nullable, so absent keys stay null rather than 0.
        /// </summary>
        [JsonProperty("objLocaID")]
        public int? ObjectiveLocaId { get; set; }

        [JsonProperty("progress")] public int? Progress { get; set; }

    }

    public class ChallengeRequirementData : RequirementData
    {
        public override string Type => "challenge";

        [JsonProperty("challengeID")] public int? ChallengeId { get; set; }
        
    }

    /// <summary>
    /// Uses the same discriminator scheme with four restriction kinds; unlike RequirementData this
    /// class is concrete, and its Type starts as null.
    /// </summary>
    [JsonConverter(typeof(JsonSubtypes), "type")]
    [JsonSubtypes.KnownSubType(typeof(HasItemRestriction), "hasItem")]
    [JsonSubtypes.KnownSubType(typeof(HasBasicItemRestriction), "hasBasicItem")]
    [JsonSubtypes.KnownSubType(typeof(UniqueUnlockedRestriction), "uniqueUnlocked")]
    [JsonSubtypes.KnownSubType(typeof(MinLevelRestriction), "minLevel")]
    public class RestrictionData
    {
        [JsonProperty("type")] public virtual string Type { get; set; } = null;
    }
    /// <summary>
    /// HasItemRestriction, HasBasicItemRestriction and UniqueUnlockedRestriction share the same
    /// itemID shape and differ only in their fixed Type tag.
    /// </summary>
    public class HasItemRestriction : RestrictionData
    {
        public override string Type => "hasItem";
        [JsonProperty("itemID")]
        public int ItemId { get; set; }
    }
    public class HasBasicItemRestriction : RestrictionData
    {
        public override string Type => "hasBasicItem";
        [JsonProperty("itemID")]
        public int ItemId { get; set; }
    }
    public class UniqueUnlockedRestriction : RestrictionData
    {
        public override string Type => "uniqueUnlocked";
        [JsonProperty("itemID")]
        public int ItemId { get; set; }
    }
    /// <summary>
    /// Reads level instead of itemID, as a plain int that is 0 when absent.
    /// </summary>
    public class MinLevelRestriction : RestrictionData
    {
        public override string Type => "minLevel";
        [JsonProperty("level")]
        public int Level { get; set; }
    }
    /// <summary>
    /// Names a quest and its quest line, the new progress, and whether the objective and the whole
    /// quest are now complete.
    /// </summary>
    public class QuestModifiedPayload
    {

        [JsonProperty("questID")] public int QuestId { get; set; }

        [JsonProperty("questLineID")] public int QuestLineId { get; set; }

        [JsonProperty("progress")] public int Progress { get; set; }

        [JsonProperty("isObjectiveComplete")] public bool IsObjectiveCompleted { get; set; }

        [JsonProperty("isQuestComplete")] public bool IsQuestComplete { get; set; }

    }

}
