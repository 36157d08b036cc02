/*
 * Turns the Defend phase of each turn into GuardHitSignal events, one per defender of the current
 * action sequence, carrying its shot data and the defend action's health change. Other phases are
 * ignored, and no signal fires when the defend action has no health change.
 */
using System;
using CaldaNex.Battle.Interfaces;
using CaldaNex.Battle.TimelinePlayer;
using CaldaNex.Data.Battle;
using CaldaNex.Data.Battle.Character;
using CaldaNex.Data.Battle.Signals;
using CaldaNex.Interfaces;
using UnityEngine;
using Zenject;

namespace CaldaNex.Battle.Controllers
{
    public class FloatingTextController : MonoBehaviour, IInitializable, IDisposable
    {
        [SerializeField] private TimelineController _timelineController;

        private SignalBus _signalBus;
        private IBattlePlaybackController _battlePlaybackController;

        [Inject]
        public void Construct(SignalBus signalBus, IBattlePlaybackController battlePlaybackController)
        {
            _signalBus = signalBus;
            _battlePlaybackController = battlePlaybackController;
        }

        public void Initialize()
        {
            _signalBus.Subscribe<TurnPhaseChangedSignal>(OnTurnPhaseChangedSignalReceived);
        }

        public void Dispose()
        {
            _signalBus.Unsubscribe<TurnPhaseChangedSignal>(OnTurnPhaseChangedSignalReceived);
        }

        private void OnTurnPhaseChangedSignalReceived(TurnPhaseChangedSignal signal)
        {
            if (signal.TurnPhase != TurnPhaseType.Defend)
            {
                return;
            }

            _timelineController.ActionSequence.GetAttackAction();
            // The defend action is read once, so every defender in the loop gets the same health
            // change.
            var defendAction = _timelineController.ActionSequence.GetDefendAction();
            var shotData = _battlePlaybackController.CurrentActionSequence.ShotData;

            foreach (var defender in _battlePlaybackController.CurrentActionSequence.Defenders)
            {
                if (defendAction.Data.StatsStructureDelta.Health.HasValue)
                {
                    _signalBus.Fire(new GuardHitSignal(defender, shotData,
                        defendAction.Data.StatsStructureDelta.Health.Value));
                }
            }
        }
    }
}
