/*
 * Timeline clip asset for one turn phase: each playable it creates gets a fresh
 * BattleTurnPhasePlayableBehavior carrying the clip's TurnPhase, which the behaviour later
 * broadcasts.
 */
using CaldaNex.Data.Battle;
using UnityEngine;
using UnityEngine.Playables;

namespace CaldaNex.Battle.Timeline {
    [System.Serializable]
    public class BattleTurnPhasePlayableAsset : PlayableAsset {
        public TurnPhaseType TurnPhase;

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner) {
            var playable = ScriptPlayable<BattleTurnPhasePlayableBehavior>.Create (graph);
            var behaviour = playable.GetBehaviour ();
            behaviour.TurnPhase = TurnPhase;
            
            return playable;
        }
    }
}
