/*
 * Unity Timeline clip asset that, for each clip instance, creates a TimelineEventBehaviour
 * playable cloned from `template`. It hands that playable the GameObject which the owning
 * TimelineEventTrack stored in TrackTargetObject. ClipCaps.None means it advertises no blending,
 * looping, speed or extrapolation support.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Experiment.TimelineEvents 
{
    [Serializable]
    public class TimelineEventClip : PlayableAsset, ITimelineClipAsset
    {
        public TimelineEventBehaviour template = new TimelineEventBehaviour ();
    
    
        public GameObject TrackTargetObject { get; set; }
        public ClipCaps clipCaps
        {
            get { return ClipCaps.None; }
        }

        public override Playable CreatePlayable (PlayableGraph graph, GameObject owner)
        {
            var playable = ScriptPlayable<TimelineEventBehaviour>.Create (graph, template);
            // TrackTargetObject is written by TimelineEventTrack.CreateTrackMixer; if the track
            // has no bound object, this passes null.
            playable.GetBehaviour().TargetObject = TrackTargetObject;
            return playable;
        }
    }
}
