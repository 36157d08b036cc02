/*
 * Plays one timeline per battle turn and walks the battle data round by round, turn by turn. It
 * listens to turn phase changes from BattleEventHub: at Start it puts the current turn's data into
 * the event data container the timeline reads, and at Finish it moves to the next turn and replays
 * the timeline from the start, stopping after the last turn of the last round. The round and turn
 * indexes are the only progress state and are reset when the battle starts.
 */
using System;
using CaldaNex.Battle.Events;
using CaldaNex.Battle.Interfaces;
using CaldaNex.Data.Battle;
using CaldaNex.Interfaces;
using UnityEngine;
using UnityEngine.Playables;
using Zenject;

namespace CaldaNex.Battle.Controllers
{
    public class BattleSequenceController : MonoBehaviour, IBattleSequenceController, IInitializable, IDisposable
    {
        [SerializeField] private PlayableDirector _mainPlayableDirector;
        [SerializeField] private BattleTurnEventDataContainer _battleTurnEventDataContainer;

        private IBattleController _battleController;
        private BattleData _battleData;
        private int _currentRoundIndex;
        private int _currentTurnIndex;

        [Inject]
        public void Construct(IBattleController battleController)
        {
            _battleController = battleController;
        }

        public void Initialize()
        {
            // The handler is attached before playback starts, so phase changes raised while the
            // sequence plays reach it.
            BattleEventHub.OnTurnPhaseChanged += OnTurnPhaseChanged;
            StartBattle();
        }

        public void Dispose()
        {
            BattleEventHub.OnTurnPhaseChanged -= OnTurnPhaseChanged;
        }

        public void PlaySequence()
        {
            _mainPlayableDirector.Play();
        }

        public void PauseSequence()
        {
            _mainPlayableDirector.Pause();
        }

        public void ResumeSequence()
        {
            _mainPlayableDirector.Resume();
        }

        public void StopSequence()
        {
            _mainPlayableDirector.Stop();
        }

        public void RestartSequence()
        {
            _mainPlayableDirector.Stop();
            // Rewinds to the beginning so the same timeline plays again for the next turn.
            _mainPlayableDirector.time = 0;
            _mainPlayableDirector.Play();
        }

        private void StartBattle()
        {
            _battleData = _battleController.BattleData;
            _currentRoundIndex = 0;
            _currentTurnIndex = 0;
            PlaySequence();
        }

        private void OnTurnPhaseChanged(TurnPhaseType turnPhase)
        {
            switch (turnPhase)
            {
                case TurnPhaseType.Start:
                    // Reads the turn at the current indexes, so these must still be in range when
                    // Start arrives.
                    SetupTurnEventData(_battleData.Rounds[_currentRoundIndex].Turns[_currentTurnIndex]);
                    break;
                case TurnPhaseType.Finish:
                    CheckSetupNextTurn();
                    break;
                case TurnPhaseType.PreAttack:
                case TurnPhaseType.PreDefend:
                case TurnPhaseType.Attack:
                case TurnPhaseType.Defend:
                case TurnPhaseType.PostAttack:
                case TurnPhaseType.PostDefend:
                    break;
                default:
                    // Any phase value not listed above throws.
                    throw new ArgumentOutOfRangeException(nameof(turnPhase), turnPhase, null);
            }
        }

        private void SetupTurnEventData(Turn turn)
        {
            _battleTurnEventDataContainer.Data = BattleTurnEventData.CreateFromTurn(turn);
        }

        /// <summary>
        /// Example with two rounds of three turns: finishing turn index 2 of round 0 gives index 3,
        /// which equals the count, so the turn resets to 0, the round becomes 1 and the sequence
        /// restarts; finishing the last turn of round 1 stops it.
        /// </summary>
        private void CheckSetupNextTurn()
        {
            _currentTurnIndex++;

            if (_currentTurnIndex < _battleData.Rounds[_currentRoundIndex].Turns.Count)
            {
                RestartSequence();
                return;
            }

            _currentTurnIndex = 0;
            _currentRoundIndex++;

            if (_currentRoundIndex < _battleData.Rounds.Count)
            {
                RestartSequence();
                return;
            }

            StopSequence();
        }
    }
}
