/*
 * Shapes mission data read from JSON: synced Task records with objectives, level and VIP bounds,
 * rewards and progress, a daily progression task whose rewards are keyed by string, and payloads
 * reporting task changes. Task.Type holds an integer whose values match the ETypes enum.
 */
using CaldaNex.Data.Cloudsync;
using CaldaNex.Data.Common;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CaldaNex.Data.Missions
{
    public class Task : ISyncType
    {
        public ID _id { get; set; }

        [JsonProperty("taskID")] public int TaskId { get; set; }

        /// <summary>
        /// IsLive, IsTemplate and Type start as false, false and 0 when their keys are absent; Type
        /// 0 matches ETypes.Bounty.
        /// </summary>
        [JsonProperty("isLive")] public bool IsLive { get; set; } = false;
        
        [JsonProperty("isTemplate")] public bool IsTemplate { get; set; } = false;
        
        [JsonProperty("type")] public int Type { get; set; } = 0;

        [JsonProperty("taskType")]
        public string TaskType { get; set; }

        [JsonProperty("objectives")] public Objective[] Objectives { get; set; }
        
        [JsonProperty("minLevel")] public int MinLevel { get; set; }
        
        [JsonProperty("maxLevel")] public int MaxLevel { get; set; }
        
        [JsonProperty("minVIP")] public int MinVIP { get; set; }
        
        [JsonProperty("maxVIP")] public int MaxVIP { get; set; }
        
        [JsonProperty("rewards")] public Common.Reward[] Rewards { get; set; }
        
        /// <summary>
        /// Progress and Requirement are long here, while TaskModifiedPayload.Progress is int.
        /// </summary>
        [JsonProperty("progress")] public long Progress { get; set; }
        
        [JsonProperty("requirement")] public long Requirement { get; set; }
        
        /// <summary>
        /// Repeats the four level and VIP bounds that also sit directly on Task.
        /// </summary>
        [JsonProperty("characterReq")] public CharacterRequirementData CharacterRequirement { get; set; }
        
        [JsonProperty("autoCompleteCost")] public int AutoCompleteCost { get; set; }
        
        [JsonProperty("collected")] public bool Collected { get; set; }
        
        [JsonProperty("complete")] public bool Complete { get; set; }
        
        /// <summary>
        /// Values are explicit, so Research is 1 and Tech is 2 even though Tech is listed first;
        /// reordering the members keeps the numbers.
        /// </summary>
        public enum ETypes
        {
            Bounty = 0,
            Tech = 2,
            Research = 1
        }
    }

    /// <summary>
    /// Has no JsonProperty attributes, so the property names themselves serve as the JSON keys.
    /// </summary>
    public class DailyProgressionTask
    {
        public int imageID { get; set; }
        
        public int title { get; set; }
        
        public int description { get; set; }

        public Dictionary<string, DailyProgressionReward> rewards { get; set; }
        
        public int progress { get; set; }
        
        public int requirement { get; set; }
    }

    public class DailyProgressionReward
    {
        [JsonProperty("collected")] public bool IsCollected { get; set; }

        /// <summary>
        /// Rewards is a public field rather than a property; JsonProperty maps it to rewardList.
        /// </summary>
        [JsonProperty("rewardList")] public Common.Reward[] Rewards;

    }

    public class CharacterRequirementData
    {
        [JsonProperty("minLevel")] public int MinLevel { get; set; }
        [JsonProperty("maxLevel")] public int MaxLevel { get; set; }
        [JsonProperty("minVIP")] public int MinVIP { get; set; }
        [JsonProperty("maxVIP")] public int MaxVIP { get; set; }
    }

    /// <summary>
    /// Has no members, so it serializes to an empty JSON object.
    /// </summary>
    public class TaskAutoComplete
    {
    }
    
    public class TaskModifiedPayload
    {
        [JsonProperty("taskID")] public int TaskId { get; set; }

        [JsonProperty("progress")] public int Progress { get; set; }

        [JsonProperty("isObjectiveComplete")] public bool IsObjectiveCompleted { get; set; }

        [JsonProperty("isTaskComplete")] public bool IsTaskCompleted { get; set; }

    }
}
