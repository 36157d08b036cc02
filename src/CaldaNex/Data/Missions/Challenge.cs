using System;
using CaldaNex.Data.Common;
using Newtonsoft.Json;

namespace CaldaNex.Data.Missions
{
    /// <summary>
    /// Members marked JsonIgnore are set by client code, never from the reply.
    /// </summary>
    public class Challenge
    {
        /// <summary>
        /// Id of this challenge
        /// </summary>
        public int challengeId { get; set; }

        /// <summary>
        /// Image Id of this challenge
        /// </summary>
        public int imageId { get; set; }

        /// <summary>
        /// Title
        /// </summary>
        public int title { get; set; }

        /// <summary>
        /// Description
        /// </summary>
        public int description { get; set; }

        /// <summary>
        /// Subline
        /// </summary>
        public int subline { get; set; }

        /// <summary>
        /// Battle Type to start battle
        /// </summary>
        public string battleType { get; set; }

        /// <summary>
        /// pibsID to start battle
        /// </summary>
        public string pibsID { get; set; }

        /// <summary>
        /// Rewards
        /// </summary>
        public Reward[] rewards { get; set; }

        /// <summary>
        /// Is this challenge complete?
        /// </summary>
        public bool isComplete { get; set; }

        /// <summary>
        /// Is this challenge collected?
        /// </summary>
        public bool isCollected { get; set; }

        /// <summary>
        /// Is this the current date?
        /// </summary>
        [JsonIgnore]
        public bool? isCurrentDate { get; set; }

        /// <summary>
        /// Seconds Until Reset of this challenge.
        /// </summary>
        [JsonIgnore]
        public long? secondsUntilReset { get; set; }
        
        /// <summary>
        /// Filled on the client. JsonIgnore keeps the default Sunday when nothing sets it.
        /// </summary>
        [JsonIgnore]
        public DayOfWeek dayOfWeek { get; set; }
    }
}
