/*
 * Salary reward table with no JsonProperty attributes, so JSON keys must match property names such
 * as _id and lbShortCode. It holds rank clips, two integer durations, and the clip and daily
 * segment tables.
 */
using CaldaNex.Data.Cloudsync;

namespace CaldaNex.Data.Salary
{
   
    public class SalaryDetails : ISyncType
    {
        public ID _id { get; set; }
        public string lbShortCode { get; set; }

        public string lbName { get; set; }

        public RankClip[] clips { get; set; }

        public int clipDuration { get; set; }

        public int dailyRewardDuration { get; set; }
        
        public Clipsegment[] clipSegments { get; set; }

        public Dailysegment[] dailySegments { get; set; }


    }



    /// <summary>
    /// Currency type and integer cost pair, referenced by RankClip.unlockCost.
    /// </summary>
    public class Unlockcost
    {
        public string currencyType { get; set; }
        public int cost { get; set; }
    }

}
