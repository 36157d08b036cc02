/*
 * Broadcasts a clip's turn phase once per graph run: on the first processed frame in play mode it
 * raises the phase change, then, when the track's bound container has data for that phase, raises
 * the setup action event followed by the action event. OnGraphStop clears the flag so a replay
 * fires again.
 */
using CaldaNex.Data.Battle;
using CaldaNex.Battle.Events;
using UnityEngine;
using UnityEngine.Playables;

namespace CaldaNex.Battle.Timeline {
    public class BattleTurnPhasePlayableBehavior : PlayableBehaviour {
        public TurnPhaseType TurnPhase;

        private bool _isTriggered;
        
        public override void ProcessFrame(Playable playable, FrameData info, object playerData) {
            if (_isTriggered || !Application.isPlaying) {
                return;
            }
            
            var data = playerData as BattleTurnEventDataContainer;

            _isTriggered = true;

            BattleEventHub.TriggerTurnPhaseChangedEvent(TurnPhase);

            if(data != null && data.Data != null) {
                var actionData = data.Data.GetByTurnPhase(TurnPhase);
                if (actionData != null) {
                    BattleEventHub.TriggerSetupBattleActionEvent(actionData);
                    BattleEventHub.TriggerBattleActionEvent(actionData);
                }
            }
        }
        public override void OnGraphStop(Playable playable) {
            _isTriggered = false;
        }
    }
}
