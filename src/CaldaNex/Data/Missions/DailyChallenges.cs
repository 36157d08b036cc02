using System;
using CaldaNex.Data.Cloudsync;
using UnityEngine;

namespace CaldaNex.Data.Missions
{
    /// <summary>
    /// One day's challenge set. dayOfWeek is a plain int here, unlike the DayOfWeek enum on
    /// Challenge.
    /// </summary>
    public class DailyChallenges : ISyncType
    {
        // Identifier
        public ID _id { get; set; }

        /// <summary>
        /// Datum
        /// </summary>
        public int date { get; set; }

        /// <summary>
        /// Day of the Week
        /// </summary>
        public int dayOfWeek { get; set; }

        /// <summary>
        /// Today? Time until Reset.
        /// </summary>
        public bool? isCurrentDate { get; set; }

        /// <summary>
        /// Seconds to reset
        /// </summary>
        public long? secondsUntilReset { get; set; }

        /// <summary>
        /// The current date
        /// </summary>
        public DateTime? currDate { get; set; }

        /// <summary>
        /// the challenges.
        /// </summary>
        public Challenge[] challenges { get; set; }
    }
}
