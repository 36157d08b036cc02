using System;
using UnityEngine;
using UnityEngine.Playables;

namespace Experiment.TimelineEvents
{
    /// <summary>
    /// The behaviour of a timeline event clip, aimed at the track's bound object.
    /// </summary>
    [Serializable]
    public class TimelineEventBehaviour : PlayableBehaviour
    {
        public GameObject TargetObject;
    }
}
