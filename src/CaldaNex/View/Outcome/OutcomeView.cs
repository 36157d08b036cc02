using System.Linq;
using CaldaNex.Data.Battle;
using CaldaNex.Data.FTUE;
using CaldaNex.Data.Signals;
using CaldaNex.Interfaces;
using I2.Loc;
using TMPro;
using UnityEngine;
using Zenject;

namespace CaldaNex.View.Outcome
{
    /// <summary>
    /// The screen after a battle: it shows who won, hands out the battle's rewards when the player
    /// collects them and leads back to the Arena or the Lounge. A battle played to its end opens it without
    /// parameters (the playback holds the winning team); a simulated one passes the winning team
    /// and the challenge.
    /// </summary>
    public class OutcomeView : BaseView
    {
        public class Parameters
        {
            public readonly int WinningTeam;
            public readonly ChallengeData ChallengeData;

            public Parameters(int winningTeam, ChallengeData challengeData)
            {
                WinningTeam = winningTeam;
                ChallengeData = challengeData;
            }
        }

        [SerializeField] private TextMeshProUGUI _resultLabel;
        [SerializeField] private TextMeshProUGUI _winnerLabel;

        private SignalBus _signalBus;
        private IBattleController _battleController;
        private IBattlePlaybackController _playbackController;
        private ICharacterController _characterController;

        public Parameters Outcome { get; private set; }

        [Inject]
        public void Construct(SignalBus signalBus, IBattleController battleController, IBattlePlaybackController playbackController,
            ICharacterController characterController)
        {
            _signalBus = signalBus;
            _battleController = battleController;
            _playbackController = playbackController;
            _characterController = characterController;
        }

        protected override void OnLoad(params object[] parameters)
        {
            Outcome = parameters?.OfType<Parameters>().FirstOrDefault();
            // Team 0 attacks; the player is the attacker unless the challenge names them as the defender.
            int winningTeam = Outcome?.WinningTeam ?? _playbackController.WinningTeam;
            ChallengeData challenge = Outcome?.ChallengeData ?? _battleController.ChallengeData;
            bool playerDefended = challenge?.Defender?.PlayerId == _characterController.Id;
            _resultLabel.text = (winningTeam == 0) != playerDefended ? ScriptLocalization.Interface_Lounge.Victory : ScriptLocalization.Interface_Lounge.Defeat;
            _winnerLabel.text = (winningTeam == 0 ? challenge?.Attacker : challenge?.Defender)?.NameWithoutNumber;
            IsLoadingCompleted = true;
            _signalBus.Fire(new TutorialSignal(TutorialHooks.Outcome_Loaded));
        }

        /// <summary>Shows the rewards the confirmed battle delivered, once; a popup opened with the view would close as it is shown.</summary>
        public void Collect()
        {
            _battleController.ProcessOutcomeRewards();
        }

        public void GoToArena()
        {
            _signalBus.Fire(new ChangeViewSignal(States.Arena));
        }

        public void GoToLounge()
        {
            _signalBus.Fire(new ChangeViewSignal(States.Lounge));
        }
    }
}
