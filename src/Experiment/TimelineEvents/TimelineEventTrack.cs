/*
 * Timeline track whose binding is a GameObject and whose clips are TimelineEventClip assets. When
 * Timeline builds this track's mixer, it looks up the object the PlayableDirector binds to this
 * track and writes it into every TimelineEventClip on the track. Each clip then passes that object
 * on to its behaviour when it creates its own playable.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Experiment.TimelineEvents 
{
    [TrackColor (0.4448276f, 0f, 1f)]
    [TrackClipType (typeof(TimelineEventClip))]
    [TrackBindingType(typeof(GameObject))]
    public class TimelineEventTrack : TrackAsset
    {
        public override Playable CreateTrackMixer (PlayableGraph graph, GameObject go, int inputCount)
        {
            // `go` is the object that owns the graph; the binding is read through its
            // PlayableDirector.
            var director = go.GetComponent<PlayableDirector>();
            var trackTarget = director.GetGenericBinding(this) as GameObject;
            
            var clips = GetClips();
            foreach(var clip in clips)
            {
                var playableAsset = clip.asset as TimelineEventClip;
                // Clips of another asset type are skipped; when the track is unbound, no clip is
                // touched, so each keeps whatever target an earlier build gave it.
                if (!playableAsset || !trackTarget) continue;

                playableAsset.TrackTargetObject = trackTarget;
            }
            
            // The mixer gets one input per clip, as `inputCount` passes through unchanged.
            return ScriptPlayable<TimelineEventMixerBehaviour>.Create (graph, inputCount);
        }
    }
}
