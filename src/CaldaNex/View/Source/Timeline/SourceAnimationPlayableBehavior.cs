/*
 * Timeline behaviour that raises its animation State through SourceEventHub once, on the first
 * frame processed in play mode, and becomes able to fire again when the graph stops.
 */
namespace CaldaNex.View.Source.Timeline
{
  using UnityEngine;
  using UnityEngine.Playables;

  public class SourceAnimationPlayableBehavior : PlayableBehaviour
  {
    public SourceEventHub.SourceAnimationState State;
    bool _isTriggered = false;

    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
      if (_isTriggered || !Application.isPlaying)
      {
        return;
      }

      _isTriggered = true;

      SourceEventHub.TriggerSourceAnimationStateChangedEvent(State);
    }

    public override void OnGraphStop(Playable playable)
    {
      base.OnGraphStop(playable);
      // Clearing the flag lets the event fire again the next time the Timeline plays.
      _isTriggered = false;
    }
  }
}
