/*
 * Replays a recorded battle, given as rounds of turns of actions from IBattleResourceHandler, by
 * driving the battlefield timeline one turn at a time. LoadBattle must run first: it takes both
 * squads and the round list and sets each guard's health and fusion from round 0; Play then reads
 * the starting round. Each read turn builds an ActionSequenceData for its attacker and targets,
 * plays it on the timeline and schedules ReadNextTurn for when the timeline ends, so playback
 * chains itself until the rounds run out and EndBattle unloads and requests the outcome view. The
 * public Read methods also step forward and back by round, turn or action, all sharing
 * CurrentRound, CurrentTurn and CurrentAction.
 */
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Data;
using CaldaNex.Data.Battle;
using CaldaNex.Data.Battle.Character;
using CaldaNex.Data.FTUE;
using CaldaNex.Data.Signals;
using CaldaNex.Interfaces;
using CaldaNex.Signals;
using CaldaNex.View.Battle;
using JetBrains.Annotations;
using MovementEffects;
using UnityEngine;
using Zenject;

namespace CaldaNex.Control
{
    public class BattlePlaybackController : IBattlePlaybackController
    {
        private readonly IAudioController _audioController;
        private readonly SignalBus _signalBus;
        /// <summary>
        /// Set by the first Play after a load so later Play calls only resume; cleared by
        /// UnloadBattle.
        /// </summary>
        private bool _hasStarted;
        /// <summary>
        /// Token for the scheduled auto-advance: each action sequence increments it, and a delayed
        /// callback advances only if no newer sequence began since.
        /// </summary>
        private int _advanceSequence;

        [UsedImplicitly]
        public int WinningTeam { get; set; }

        [UsedImplicitly]
        public int CurrentRound { get; private set; }
        public int CurrentTurn { get; private set; }
        public int CurrentAction { get; private set; }

        [UsedImplicitly] 
        public float PlaybackSpeed { get; set; }
        public List<Round> RoundsToParse { get; private set; }
        public bool AutoPlay { get; private set; }

        [UsedImplicitly]
        public bool DidSkip { get; set; }

        public int StartingTurn { get; set; }
        public int StartingRound { get; set; }
        public List<KeyValuePair<BattleState, GuardObject>> friendlyBattleStates { get; set; }
        public List<KeyValuePair<BattleState, GuardObject>> opponentBattleStates { get; set; }

        public float PlayerMaxHealth { get; set; }
        public float PlayerSpeed { get; set; }
        public float OpponentSpeed { get; set; }
        public float OpponentMaxHealth { get; set; }
        public float PlayerCurrentHealth { get; set; }
        public float OpponentCurrentHealth { get; set; }

        public UnitStatusCard AttackingUnitStatusCard { get; set; }
        public UnitStatusCard DefendingUnitStatusCard { get; set; }
        public UnitStatusCard[] SmallAttackingUnitStatusCards { get; set; }
        public UnitStatusCard[] SmallDefendingUnitStatusCards { get; set; }
        public ActionSequenceData CurrentActionSequence { get; set; }

        /// <summary>
        /// Set from the resource handler in LoadBattle and nulled by UnloadBattle; indexed with
        /// unit indices from the round data.
        /// </summary>
        private List<GuardObject> playerGuards = null;
        private List<GuardObject> opponentGuards = null;
        private readonly IBattleResourceHandler _battleResourceHandler;
        private readonly ICoroutineController _coroutineHelper;
        private readonly IStateMachineController _stateController;

        [Inject]
        public BattlePlaybackController(SignalBus signalBus, IBattleResourceHandler battleResourceHandler, ICoroutineController aCoroutineHelper, IStateMachineController stateMachineController, IAudioController audioController)
        {
            _audioController = audioController;
            _signalBus = signalBus;
            _battleResourceHandler = battleResourceHandler;
            _coroutineHelper = aCoroutineHelper;
            _stateController = stateMachineController;
            friendlyBattleStates = new List<KeyValuePair<BattleState, GuardObject>>();
            opponentBattleStates = new List<KeyValuePair<BattleState, GuardObject>>();
            PlaybackSpeed = 1f;
        }

        private int LastPlayedRound { get; set; }
        private int LastPlayedTurn { get; set; }

        /// <summary>
        /// The attacker comes from the team named by turn.TakingTeam and the targets from the other
        /// team. Targets are taken from the first action in the turn that has any, not necessarily
        /// the action passed in, which only supplies its Id. A turn without a targeted action gives
        /// an empty defender list.
        /// </summary>
        private void ReadActionSequence(Turn turn, Action action)
        {
            var takenGuardsObjects = turn.TakingTeam == (int) TakingTeam.Player ? playerGuards : opponentGuards;
            var affectedGuardsObjects = turn.TakingTeam == (int) TakingTeam.Player ? opponentGuards : playerGuards;

            var takingGuardState = takenGuardsObjects[turn.UnitIndex];
            var affectingActionWithTargets = turn.Actions.FirstOrDefault(a => a.Data?.Targets != null);

            var affectingGuardsStatesList = new List<GuardObject>();
            if (affectingActionWithTargets != null)
            {
                foreach (var target in affectingActionWithTargets.Data.Targets)
                {
                    affectingGuardsStatesList.Add(affectedGuardsObjects[target.UnitIndex]);
                }
            }

            CheckActionSequence(takingGuardState, affectingGuardsStatesList, turn, action.Data.Id);
        }

        private void CheckActionSequence(GuardObject attacker, List<GuardObject> defenders, Turn turnData, int actionId)
        {
            attacker.ShowIndicator();
            foreach (var defender in defenders)
            {
                defender.ShowIndicator();
            }

            // The crit flag comes from the last action in the turn that sets IsCrit; with none the
            // shot is not a crit.
            var isCrit = false;
            foreach (var aAction in turnData.Actions)
            {
                var statsStructureDelta = aAction.Data.StatsStructureDelta;
                if (statsStructureDelta != null)
                {
                    if (statsStructureDelta.IsCrit != null)
                    {
                        isCrit = aAction.Data.StatsStructureDelta.IsCrit.Value;
                    }
                }
            }

            var battleField = _battleResourceHandler.BattleField;
            var timelineController = battleField.timelineController;
            var shotData = StandardShotData.Factory.CreateData_Generic(isCrit);
            CurrentActionSequence = new ActionSequenceData(attacker, defenders, turnData.Actions, actionId, shotData);
            // SetActionSequence returns how long the timeline runs, and that time schedules the
            // next turn.
            var playTimelineTime = timelineController.SetActionSequence(CurrentActionSequence);

            timelineController.PlayTimeline();

            // Example: a turn starts with token 4 and the user steps to another turn, which takes
            // 5; when the first delay ends, 4 differs from 5, so it does not advance a second
            // time.
            var sequence = ++_advanceSequence;
            LeanTween.delayedCall(playTimelineTime, () =>
            {
                if (sequence == _advanceSequence)
                {
                    ReadNextTurn();
                }
            });
        }

        /// <summary>
        /// Ignores aTurn and reads the turn and action at the current indices. Debug.Break only
        /// pauses the editor, so the method still goes on to index the lists after a failed range
        /// check.
        /// </summary>
        private void ReadTurn(Turn aTurn)
        {
            if (CurrentRound >= RoundsToParse.Count)
            {
                Debug.Break();
            }

            if (CurrentTurn >= RoundsToParse[CurrentRound].Turns.Count)
            {
                Debug.Break();
            }

            if (CurrentAction >= RoundsToParse[CurrentRound].Turns[CurrentTurn].Actions.Count)
            {
                Debug.Break();
            }

            if (CurrentRound < 0 || CurrentTurn < 0 || CurrentAction < 0)
            {
                Debug.Break();
            }

            ReadActionSequence(RoundsToParse[CurrentRound].Turns[CurrentTurn],
                RoundsToParse[CurrentRound].Turns[CurrentTurn].Actions[CurrentAction]);
        }

        /// <summary>
        /// Refreshes speeds and resets each listed guard's health and fusion from the round's unit
        /// info before reading; a round with no turns reads nothing and so schedules no advance.
        /// </summary>
        private void ReadRound(Round round)
        {
            CheckSpeedsAndUpdateInterface();
            CheckUnitStatsAndUpdateGuards(round);

            if (!round.Turns.Any())
            {
                return;
            }

            var turn = round.Turns[0];
            ReadTurn(turn);
        }

        /// <summary>
        /// A side's speed is the sum of Speed over units with Health above 0: attacker infos for
        /// the player, defender infos for the opponent. Example: attacker speeds 10 and 20, the
        /// second at 0 health, give PlayerSpeed 10. round overrides CurrentRound so round 0 can be
        /// read before playback; sendSignal false only updates the properties.
        /// </summary>
        private void CheckSpeedsAndUpdateInterface(bool sendSignal = true, int? round = null)
        {
            var currentRound = round ?? CurrentRound;

            PlayerSpeed = (float) RoundsToParse[currentRound].AttackerUnitsInfo
                .Where(x => x.Stats.Health > 0)
                .Sum(x => x.Stats.Speed);
            
            OpponentSpeed = (float) RoundsToParse[currentRound].DefenderUnitsInfo
                .Where(x => x.Stats.Health > 0)
                .Sum(x => x.Stats.Speed);

            if (sendSignal)
            {
                // The interface signal carries only the round and both speeds; its other fields
                // are null.
                _signalBus.Fire(new BattleInterfaceData(currentRound, null, null, null, null, null, null, null, PlayerSpeed,
                    OpponentSpeed));    
            }
        }

        /// <summary>
        /// Picks each guard by the info's UnitIndex, whereas LoadBattle matches guards to infos by
        /// list position.
        /// </summary>
        private void CheckUnitStatsAndUpdateGuards(Round round)
        {
            foreach (var unitInfo in round.AttackerUnitsInfo)
            {
                playerGuards[unitInfo.UnitIndex].InitializeStats((float) unitInfo.Stats.Health, (float) unitInfo.Stats.Fusion);
            }

            foreach (var unitInfo in round.DefenderUnitsInfo)
            {
                opponentGuards[unitInfo.UnitIndex].InitializeStats((float) unitInfo.Stats.Health, (float) unitInfo.Stats.Fusion);
            }
        }

        /// <summary>
        /// Leaves CurrentAction as it is; past the last round the battle ends after EndBattle's
        /// wait.
        /// </summary>
        public void ReadNextRound()
        {
            CurrentRound++;
            CurrentTurn = 0;
            if (CurrentRound < RoundsToParse.Count)
            {
                ReadRound(RoundsToParse[CurrentRound]);
            }
            else
            {
                _coroutineHelper.RunCoroutine(EndBattle(true));
            }
        }

        /// <summary>
        /// Does nothing at round 0; otherwise reads the previous round from its first turn.
        /// </summary>
        public void ReadPreviousRound()
        {
            if (CurrentRound <= 0)
            {
                return;
            }

            CurrentRound--;
            CurrentTurn = 0;

            // Out-of-range rounds are not read.
            if (CurrentRound < 0)
            {
                return;
            }

            if (CurrentRound >= RoundsToParse.Count)
            {
                return;
            }

            ReadRound(RoundsToParse[CurrentRound]);
        }

        /// <summary>
        /// Returns before loading or after the last round. Example: in a round with 3 turns,
        /// CurrentTurn 2 moves to turn 0 of the next round, refreshing speeds but, unlike
        /// ReadRound, not guard stats; past the last round EndBattle starts instead.
        /// </summary>
        public void ReadNextTurn()
        {
            if (RoundsToParse == null)
            {
                return;
            }

            if (CurrentRound >= RoundsToParse.Count)
            {
                return;
            }

            CurrentTurn++;
            CurrentAction = 0;
            if (CurrentTurn >= RoundsToParse[CurrentRound].Turns.Count)
            {
                CurrentTurn = 0;
                CurrentRound++;
                if (CurrentRound >= RoundsToParse.Count)
                {
                    _coroutineHelper.RunCoroutine(EndBattle(true));
                    return;
                }

                CheckSpeedsAndUpdateInterface();
            }

            ReadTurn(RoundsToParse[CurrentRound].Turns[CurrentTurn]);
        }

        /// <summary>
        /// Steps back one turn, wrapping to the last turn of the previous round; at round 0 turn 0
        /// nothing changes. A negative round after the decrement is undone before returning.
        /// </summary>
        public void ReadPreviousTurn()
        {
            if (CurrentTurn <= 0)
            {
                if (CurrentRound <= 0)
                {
                    return;
                }

                CurrentRound--;

                if (CurrentRound < 0)
                {
                    CurrentRound++;
                    return;
                }

                CurrentTurn = RoundsToParse[CurrentRound].Turns.Count - 1;
            }
            else
            {
                CurrentTurn--;
            }

            CurrentAction = 0;

            ReadTurn(RoundsToParse[CurrentRound].Turns[CurrentTurn]);
        }

        /// <summary>
        /// Moves through the current turn's actions; passing the last one hands off to
        /// ReadNextTurn, which resets CurrentAction as well.
        /// </summary>
        public void ReadNextAction()
        {
            if (RoundsToParse == null)
            {
                return;
            }

            if (CurrentRound >= RoundsToParse.Count)
            {
                return;
            }

            CurrentAction++;
            if (CurrentAction >= RoundsToParse[CurrentRound].Turns[CurrentTurn].Actions.Count)
            {
                CurrentAction = 0;
                ReadNextTurn();
            }
            else
            {
                ReadActionSequence(RoundsToParse[CurrentRound].Turns[CurrentTurn],
                    RoundsToParse[CurrentRound].Turns[CurrentTurn].Actions[CurrentAction]);
            }
        }


        /// <summary>
        /// MEC coroutine that waits 3 s when aWait is set, then stops without unloading if the
        /// state machine is in none of Battle, DebugBattle and TestBattle, which also covers a
        /// state change during the wait. Otherwise it turns off auto-play, unloads, waits a frame,
        /// fires the tutorial completion hook and requests the outcome view.
        /// </summary>
        public IEnumerator<float> EndBattle(bool aWait)
        {
            if (aWait)
            {
                yield return Timing.WaitForSeconds(3f);
            }

            if (_stateController.CurrentState != States.Battle && _stateController.CurrentState != States.DebugBattle && _stateController.CurrentState != States.TestBattle)
            {
                yield break;
            }

            AutoPlay = false;
            UnloadBattle();
            yield return Timing.WaitForOneFrame;
            _signalBus.Fire(new TutorialSignal(TutorialHooks.Battle_Completed, false));
            _signalBus.Fire(new ChangeViewSignal(States.Outcome, null, false));
        }

        /// <summary>
        /// Acts only in the three battle states. Each call sets AutoPlay and a time scale of 1, but
        /// only the first call after a load sets the indices from aRound and aTurn and reads that
        /// round, starting at turn aTurn since ReadTurn uses CurrentTurn; later calls act like
        /// Resume.
        /// </summary>
        public void Play(int aRound = 0, int aTurn = 0)
        {
            if (_stateController.CurrentState != States.Battle && _stateController.CurrentState != States.DebugBattle && _stateController.CurrentState != States.TestBattle)
            {
                return;
            }

            AutoPlay = true;
            Time.timeScale = 1;
            if (_hasStarted)
            {
                return;
            }

            CurrentAction = 0;
            CurrentRound = aRound;
            CurrentTurn = aTurn;

            ReadRound(RoundsToParse[CurrentRound]);
            _hasStarted = true;
        }

        /// <summary>
        /// A time scale of 0 stops Unity's scaled time until Resume or Play sets it back to 1.
        /// </summary>
        public void Pause()
        {
            AutoPlay = false;
            Time.timeScale = 0;
        }

        public void Resume()
        {
            AutoPlay = true;
            Time.timeScale = 1;
        }


        /// <summary>
        /// Requires the resource handler's squads and rounds to be ready and round 0 to hold unit
        /// info for each guard by list position: the i-th attacker info sets the i-th player guard,
        /// the i-th defender info the i-th opponent guard. Health starts at max, small status cards
        /// are picked by each guard's LocationInt, and the max-health totals are summed for the
        /// interface.
        /// </summary>
        public void LoadBattle()
        {
            PlayerMaxHealth = 0;
            OpponentMaxHealth = 0;

            playerGuards = _battleResourceHandler.FriendlySquad;
            opponentGuards = _battleResourceHandler.EnemySquad;

            RoundsToParse = _battleResourceHandler.GetRounds();

            CheckSpeedsAndUpdateInterface(false, 0);
            
            for (var index = 0; index < playerGuards.Count; index++)
            {
                playerGuards[index].MaxHealth = (float) RoundsToParse[0].AttackerUnitsInfo[index].Stats.Health;
                playerGuards[index].Health = playerGuards[index].MaxHealth;
                playerGuards[index].Fusion = (float) RoundsToParse[0].AttackerUnitsInfo[index].Stats.Fusion;
                playerGuards[index].CurrentIndicator = AttackingUnitStatusCard;


                SmallAttackingUnitStatusCards?[playerGuards[index].LocationInt]?
                    .SetHealth(playerGuards[index].MaxHealth,0, false, playerGuards[index].MaxHealth);

                PlayerMaxHealth += playerGuards[index].MaxHealth;
            }

            for (var index = 0; index < opponentGuards.Count; index++)
            {
                opponentGuards[index].MaxHealth = (float) RoundsToParse[0].DefenderUnitsInfo[index].Stats.Health;
                opponentGuards[index].Health = opponentGuards[index].MaxHealth;
                opponentGuards[index].Fusion = (float) RoundsToParse[0].DefenderUnitsInfo[index].Stats.Fusion;
                opponentGuards[index].CurrentIndicator = DefendingUnitStatusCard;

                if (SmallDefendingUnitStatusCards != null)
                {
                    var statusCard = SmallDefendingUnitStatusCards[opponentGuards[index].LocationInt];

                    statusCard.SetHealth(opponentGuards[index].MaxHealth,0, false, opponentGuards[index].MaxHealth);
                    // Opponent cards fill right to left.
                    statusCard.RightToLeft = true;
                }

                OpponentMaxHealth += opponentGuards[index].MaxHealth;
            }
        }

        /// <summary>
        /// Releases the battle resources and resets playback state: indices go to -1 until the next
        /// Play, and with RoundsToParse null ReadNextTurn and ReadNextAction return at once. Also
        /// restores a time scale of 1, clears audio and starts background track 0.
        /// </summary>
        public void UnloadBattle()
        {
            _battleResourceHandler.UnloadBattle();

            CurrentRound = -1;
            CurrentTurn = -1;
            CurrentAction = -1;

            playerGuards = null;
            opponentGuards = null;

            RoundsToParse = null;

            _hasStarted = false;
            StartingRound = 0;
            StartingTurn = 0;
            AutoPlay = false;
            DidSkip = false;

            AttackingUnitStatusCard = null;
            DefendingUnitStatusCard = null;
            SmallAttackingUnitStatusCards = null;
            SmallDefendingUnitStatusCards = null;

            Time.timeScale = 1;

            _audioController.ClearAllAudio();
            _audioController.PlayBackground(0);
        }

        private void DisposeAllEffects()
        {
            _battleResourceHandler.DisposeAllEffects();
        }

        /// <summary>
        /// Sets both sides' current health to their maximum and sends one interface update with the
        /// health values and round 0 speeds.
        /// </summary>
        [UsedImplicitly]
        public void SetHealthText()
        {
            PlayerCurrentHealth = PlayerMaxHealth;
            OpponentCurrentHealth = OpponentMaxHealth;

            CheckSpeedsAndUpdateInterface(false, 0);

            _signalBus.Fire(new BattleInterfaceData(null, PlayerCurrentHealth, OpponentCurrentHealth, null, null,
                PlayerMaxHealth, OpponentMaxHealth, null, PlayerSpeed, OpponentSpeed));
        }
    }
}
