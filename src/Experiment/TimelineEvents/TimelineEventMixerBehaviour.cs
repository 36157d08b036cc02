/*
 * Mixer behaviour with no logic; the track creates it only to own the clip inputs.
 */
using UnityEngine.Playables;

namespace Experiment.TimelineEvents 
{
    public class TimelineEventMixerBehaviour : PlayableBehaviour
    {
        public TimelineEventMixerBehaviour () { }
    }
}
