/*
 * Groups the server's quest lines by state into four JSON arrays and merges them into one list for
 * display. QuestLines builds a new list on every read, so changes to that list do not flow back
 * into the arrays.
 */
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Data.Common;
using Newtonsoft.Json;

namespace CaldaNex.Data.Missions
{
    public class QuestLinesCollection
    {
        [JsonProperty("upcomingQuestLines")]
        public QuestLineData[] UpcomingQuestLines;

        [JsonProperty("openQuestLines")]
        public QuestLineData[] OpenQuestLines;

        [JsonProperty("activeQuestLines")]
        public QuestLineData[] ActiveQuestLines;

        [JsonProperty("endedQuestLines")]
        public QuestLineData[] EndedQuestLines;

        public List<QuestLineData> QuestLines
        {
            get
            {
                // All four arrays must be non-null before this getter runs, because ToList on a
                // null array throws.
                var list = new List<QuestLineData>();
                list.AddRange(OpenQuestLines.ToList());
                list.AddRange(ActiveQuestLines.ToList());
                list.AddRange(EndedQuestLines.ToList());

                // Open, active and ended lines are sorted together by Id, and upcoming lines are
                // appended afterwards in server order. For example, open 5, active 2, ended 9 and
                // upcoming 7 give 2, 5, 9, 7.
                var order = list.OrderBy(x => x.Id).ToList();
                order.AddRange(UpcomingQuestLines.ToList());
                return order;
            }
        }
    }
}
