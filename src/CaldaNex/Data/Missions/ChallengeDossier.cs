/*
 * Display-ready strings and a Unity sprite for one challenge, holding resolved text rather than
 * the numeric ids that Challenge carries; every member is a plain settable property.
 */
using UnityEngine;

namespace CaldaNex.Data.Missions
{
    public class ChallengeDossier
    {
        public string Subline { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string DescriptionShort { get; set; }
        public string StageHeadline { get; set; }
        public string StageSubline { get; set; }
        public string StageReqs { get; set; }

        public string Collected { get; set; }

        public Sprite Icon { get; set; }
        
        public string Day { get; set; }
    }
}
