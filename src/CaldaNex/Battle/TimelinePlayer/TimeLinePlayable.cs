/*
 * Runs its clip's event trigger once, the first time the clip starts playing. OnGraphStart
 * resolves both exposed references from the graph's resolver, so OnBehaviourPlay only sees a
 * trigger after the graph has started.
 */
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace CaldaNex.Battle.TimelinePlayer
{
    public class TimeLinePlayable : BasicPlayableBehaviour
    {
        public ExposedReference<EventTrigger> TimelineEventTrigger;
        private EventTrigger _eventTrigger;

        public ExposedReference<TimelineController> Director;
        private TimelineController _director;

        private bool _isTriggered;

        public override void OnGraphStart(Playable playable)
        {
            _eventTrigger = TimelineEventTrigger.Resolve(playable.GetGraph().GetResolver());
            _director = Director.Resolve(playable.GetGraph().GetResolver());
        }

        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            // _isTriggered is never cleared, so OnSubmit fires at most once per behaviour
            // instance, even if the clip plays again. A reference that resolved to null makes this
            // a no-op.
            if (_isTriggered || _eventTrigger == null) return;

            _eventTrigger.OnSubmit(null);
            _isTriggered = true;
        }

        public override void OnGraphStop(Playable playable)
        {
        }
    }
}
