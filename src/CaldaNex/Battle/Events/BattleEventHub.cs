/*
 * Static delegates through which timeline playback broadcasts turn phase changes and battle action
 * events to any listener. Each Trigger method invokes its delegate only when it has subscribers.
 * Because the fields are static they outlive scenes, so listeners need to unsubscribe when
 * disposed.
 */
using System;
using CaldaNex.Data.Battle;

namespace CaldaNex.Battle.Events {
    public static class BattleEventHub {
        public static Action<TurnPhaseType> OnTurnPhaseChanged;
        public static Action<BattleTurnEventData> OnBattleTurnEventReceived;
        public static Action<BattleActionEventData> OnSetupBattleActionEventReceived;
        public static Action<BattleActionEventData> OnBattleActionEventReceived;

        public static void TriggerTurnPhaseChangedEvent(TurnPhaseType turnPhase) {
            OnTurnPhaseChanged?.Invoke(turnPhase);
        }
        
        public static void TriggerBattleTurnEvent(BattleTurnEventData data) {
            OnBattleTurnEventReceived?.Invoke(data);
        }
        public static void TriggerSetupBattleActionEvent(BattleActionEventData data) {
            OnSetupBattleActionEventReceived?.Invoke(data);
        }

        public static void TriggerBattleActionEvent(BattleActionEventData data) {
            OnBattleActionEventReceived?.Invoke(data);
        }
    }
}
