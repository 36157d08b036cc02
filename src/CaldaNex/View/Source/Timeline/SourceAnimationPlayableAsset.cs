/*
 * Timeline asset that builds a SourceAnimationPlayableBehavior and copies its inspector-set
 * animation State into it.
 */
namespace CaldaNex.View.Source.Timeline
{
  using UnityEngine;
  using UnityEngine.Playables;

  public class SourceAnimationPlayableAsset : PlayableAsset
  {
    [SerializeField]
    public SourceEventHub.SourceAnimationState State;

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
      ScriptPlayable<SourceAnimationPlayableBehavior> playable = ScriptPlayable<SourceAnimationPlayableBehavior>.Create(graph);
      // The state is copied each time the graph builds the playable.
      playable.GetBehaviour().State = State;
      return playable;
    }
  }
}
