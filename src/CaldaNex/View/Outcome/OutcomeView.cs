using System.Linq;
using CaldaNex.Data.Battle;
using CaldaNex.Data.FTUE;
using CaldaNex.Data.Signals;
using CaldaNex.Interfaces;
using Zenject;

namespace CaldaNex.View.Outcome
{
    /// <summary>
    /// The screen after a battle: it hands out the battle's rewards when it opens and leads back
    /// to the Arena or the Lounge. A battle played to its end opens it without parameters; a
    /// simulated one passes the winning team and the challenge.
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

        private SignalBus _signalBus;
        private IBattleController _battleController;

        public Parameters Outcome { get; private set; }

        [Inject]
        public void Construct(SignalBus signalBus, IBattleController battleController)
        {
            _signalBus = signalBus;
            _battleController = battleController;
        }

        protected override void OnLoad(params object[] parameters)
        {
            Outcome = parameters?.OfType<Parameters>().FirstOrDefault();
            _battleController.ProcessOutcomeRewards();
            IsLoadingCompleted = true;
            _signalBus.Fire(new TutorialSignal(TutorialHooks.Outcome_Loaded));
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
