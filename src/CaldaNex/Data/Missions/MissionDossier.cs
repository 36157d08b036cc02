/*
 * Display-ready text and a Unity sprite for one mission card; it holds only settable properties
 * and no logic.
 */
using UnityEngine;

namespace CaldaNex.Data.Missions
{
    public class MissionDossier
    {
        public string Type { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string DescriptionShort { get; set; }

        public string Collected { get; set; }

        public Sprite Icon { get; set; }
    }
}
