/*
 * Holds a synced calendar record with an integer date, and event arguments carrying a newly chosen
 * language string.
 */
using System;
using CaldaNex.Data.Cloudsync;
using UnityEngine;

namespace CaldaNex.Data.Events {
    public class EventsCalender : ISyncType {
        public ID _id { get; set; }
        public int date { get; set; }
    }
    
    public class LanguageChangedEvent : EventArgs
    {
        public readonly string Language;

        public LanguageChangedEvent(string language)
        {
            Language = language;
        }
    }
}
