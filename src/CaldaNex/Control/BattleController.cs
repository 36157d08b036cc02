/*
 * Drives a battle from request to playback. ChallengePlayer asks the server for a reservation, and
 * ReserveBattleCallback stores it and starts an expiry timer. ConfirmBattle or QuickBattle then
 * confirm it: the full path streams the battle into playback, while the quick path jumps straight
 * to the outcome view. Replays, reservation-id loads and the tutorial reach the same
 * LoadBattleData coroutine through GetBattle or a local JSON resource. The shared
 * _requestingBattle flag blocks a second request while one is pending; it is cleared when a
 * reservation reply arrives, when a battle finishes loading, on unload, on a quick-battle result,
 * or when an error notice is dismissed. Views, blockers, notices and tutorial hooks are all driven
 * through signals on the shared SignalBus.
 */
using CaldaNex.Assets.Scripts.View.Formation;
using CaldaNex.Battle;
using CaldaNex.Battle.Interfaces;
using CaldaNex.Data;
using CaldaNex.Data.Battle;
using CaldaNex.Data.FTUE;
using CaldaNex.Data.Leaderboard;
using CaldaNex.Data.Responses;
using CaldaNex.Data.Signals;
using CaldaNex.Data.Squads;
using CaldaNex.Data.UI;
using CaldaNex.Interfaces;
using CaldaNex.UI.Popup.AutoPopupController;
using static CaldaNex.UI.Popup.Blocker;
using static CaldaNex.UI.Popup.NoticePopup;
using CaldaNex.View.Formation;
using CaldaNex.View.Outcome;
using I2.Loc;
using MovementEffects;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;
using Signal = CaldaNex.UI.Popup.Blocker.Signal;
using NoticeSignal = CaldaNex.UI.Popup.NoticePopup.Signal;

namespace CaldaNex.Control
{
    /// <summary>
    /// The constructor subscribes to the timer's completion event, so reservation expiry is handled
    /// here for as long as this controller is bound.
    /// </summary>
    public class BattleController : IBattleController
    {
        private readonly SignalBus _signalBus;
        private readonly GamesparksController _gamesparksController;
        private readonly IBattleResourceHandler _battleResourceHandler;
        private readonly IBattlePlaybackController _playbackController;
        private readonly IBattleEntitiesController _battleEntitiesController;
        private readonly ICharacterController _characterController;
        private readonly ICoroutineController _coroutineHelper;
        private readonly IFeatureController _featureController;
        private readonly FusionTimer _timer;
        private readonly RewardService _rewardService;

        /// <summary>
        /// Re-entry guard for ChallengePlayer, ConfirmBattle and QuickBattle while a server request
        /// or a battle load is pending.
        /// </summary>
        private bool _requestingBattle;
        /// <summary>
        /// Set only while DeserializeBattleData runs; LoadBattleData and LoadDebugBattle wait on it
        /// before they read BattleData.
        /// </summary>
        private bool _isDeserializing;
        /// <summary>
        /// Sent with BattleLoadingData view changes. The challenge and confirm paths set it to the
        /// PvP name, and replays and the tutorial set it to the replay name.
        /// </summary>
        private string _battleType;
        /// <summary>
        /// Id passed to GetBattle. It is set from confirm responses, replays and reservation-id
        /// loads, and to "tutorial_battle" for the tutorial; UnloadBattle empties it.
        /// </summary>
        private string _activeBattleId;

        /// <summary>
        /// True for replays and the tutorial and false for confirmed and reservation-id battles;
        /// QuickBattle leaves it unchanged.
        /// </summary>
        public bool IsReplayBattle { get; set; }

        /// <summary>
        /// Filled from a confirm response, a GetBattle response or local JSON; LoadBattleData polls
        /// until it is non-null.
        /// </summary>
        public BattleData BattleData { get; set; }
        /// <summary>
        /// Non-null from a successful reservation reply until confirm, cancel, expiry, a request
        /// error or unload; ConfirmBattle and QuickBattle read its reservationID directly.
        /// </summary>
        public ReservationData BattleReservationData { get; set; }
        /// <summary>
        /// Attacker and defender for the current battle; each load path replaces it and challenge
        /// errors clear it.
        /// </summary>
        public ChallengeData ChallengeData { get; private set; }

        /// <summary>
        /// Confirm response kept for ProcessOutcomeRewards, which applies it once and then clears
        /// it.
        /// </summary>
        private GSResponse _cachedBattleResponse { get; set; }

        /// <summary>
        /// Besides storing dependencies, the only work is hooking Timer_OnTimerComplete so that an
        /// expiring reservation reaches this controller.
        /// </summary>
        [Inject]
        public BattleController(SignalBus signalBus, GamesparksController gamesparksController,
            IBattleResourceHandler battleResourceHandler, IBattlePlaybackController playbackController,
            IBattleEntitiesController battleEntitiesController, ICoroutineController helper, ICharacterController characterController
            , FusionTimer timer, RewardService rewardService, IFeatureController featureController
            )
        {
            _featureController = featureController;
            _rewardService = rewardService;

            _timer = timer;
            _timer.OnTimerComplete += Timer_OnTimerComplete;

            _signalBus = signalBus;
            _coroutineHelper = helper;
            _characterController = characterController;
            _playbackController = playbackController;
            _gamesparksController = gamesparksController;
            _battleResourceHandler = battleResourceHandler;
            _battleEntitiesController = battleEntitiesController;
        }

        /// <summary>
        /// Coroutine that puts a battle on screen in a fixed order: wait for parsing and for
        /// BattleData, load field resources, then entities, then the Battle view, then playback.
        /// </summary>
        public IEnumerator<float> LoadBattleData()
        {
            while (_isDeserializing)
            {
                yield return Timing.WaitForOneFrame;
            }
            // Polled each frame instead of failing, so callers may start this before BattleData
            // arrives; it keeps waiting as long as BattleData stays null.
            while (BattleData == null)
            {
                yield return Timing.WaitForOneFrame;
            }
            _battleResourceHandler.LoadBattle(BattleData);
            yield return Timing.WaitForOneFrame;

            // BattleField and its CameraContainer are only touched after the resource handler
            // reports that loading has ended.
            while (_battleResourceHandler.IsLoading)
            {
                yield return Timing.WaitForOneFrame;
            }

            _battleResourceHandler.BattleField.CameraContainer.SetActive(true);
            // Placement icons on the BattleSlotHolder are hidden because playback, not unit
            // placement, follows.
            _battleResourceHandler.BattleField.GetComponent<BattleSlotHolder>().DisablePlacementIcons();

            _battleEntitiesController.LoadBattle(BattleData);
            // Playback is told the winner up front from the stored battle result.
            _playbackController.WinningTeam = BattleData.WinningTeam;
            _timer.Terminate = true;
            // The Battle view receives the data, and the loop below then waits for the small
            // attacking status cards to exist before playback is loaded.
            _signalBus.Fire(new ChangeViewSignal(States.Battle, BattleData));
            yield return Timing.WaitForOneFrame;
            while (_playbackController.SmallAttackingUnitStatusCards == null)
            {
                yield return Timing.WaitForOneFrame;
            }
            _playbackController.LoadBattle();
            _playbackController.SetHealthText();
            // The blocker gets a Complete status only after playback is loaded and health text is
            // set, just before play starts at 0, 0.
            _signalBus.Fire(new Signal(Source.Both, Status.Complete, GetType().Name));

            _playbackController.Play(0, 0);

            // Clearing the guard here means a new challenge can start only once the battle is
            // fully loaded.
            _requestingBattle = false;
            _signalBus.Fire(new TutorialSignal(TutorialHooks.Battle_Loaded));
        }

        /// <summary>
        /// Plays a battle stored by name under Resources/Battles without any server call.
        /// </summary>
        public void StartDebugBattle(string aBattle)
        {
            _coroutineHelper.RunCoroutine(LoadDebugBattle(aBattle));
        }

        /// <summary>
        /// Raises a device loading blocker, parses the named TextAsset into BattleData, rewrites
        /// attacker positions for the tutorial, then hands off to LoadBattleData.
        /// </summary>
        private IEnumerator<float> LoadDebugBattle(string aBattle, bool isTutorial = false, Squad overrideSquad = null)
        {
            _signalBus.Fire(new Signal(Source.Device, Status.Loading, GetType().Name));
            DeserializeBattleData(Resources.Load<TextAsset>("Battles/" + aBattle).text);
            while (_isDeserializing)
            {
                yield return 0f;
            }

            // For the tutorial, the player's squad replaces the scripted attacker, and every
            // round's attacker unit info is moved to that unit's first location; a unit at column
            // 2, row 1 places every attacker entry of every round at column 2, row 1.
            if (isTutorial && overrideSquad != null)
            {
                Unit tutorialUnit = overrideSquad.Units.FirstOrDefault();
                BattleData.AttackingSquad.Units.FirstOrDefault().Locations = tutorialUnit.Locations;
                var genericLocation = tutorialUnit.Locations.FirstOrDefault().Value;
                var col = genericLocation.Column;
                var row = genericLocation.Row;
                for (int i = 0; i < BattleData.Rounds.Count; i++)
                {
                    BattleData.AttackingSquad = overrideSquad.GetBattleSquad();
                    BattleData.Rounds[i].AttackerUnitsInfo.ForEach((UnitInfo x) =>
                    {
                        x.Col = col;
                        x.Row = row;
                    });
                }
            }

            // The loading view is shown before LoadBattleData starts in a separate coroutine.
            _signalBus.Fire(new ChangeViewSignal(States.BattleLoadingData, _battleType));
            yield return 0f;
            _timer.Terminate = true;
            _coroutineHelper.RunCoroutine(LoadBattleData());

            yield return 0;
        }

        /// <summary>
        /// With no reservation id, onComplete gets null at once and nothing is requested; otherwise
        /// the defender squad for the reservation is fetched and spawned onto the grid.
        /// </summary>
        public void PopulateDefenderGrid(FormationGrid grid, List<GameObject> guardsList,
            Action<Squad.Battle> onComplete, string typeOfBattle = null)
        {
            if (string.IsNullOrEmpty(BattleReservationData?.reservationID))
            {
                onComplete?.Invoke(null);
                return;
            }
            _gamesparksController.GetOpponentBattleSquad(BattleReservationData.reservationID, x =>
                OnReceivedOpponentBattleSquad(x, grid, guardsList, onComplete));
        }

        /// <summary>
        /// When isPIBS is set, ChallengeData is built first; then one guard is spawned per placed
        /// unit onto its matching defender tile and collected in guardsList.
        /// </summary>
        private void OnReceivedOpponentBattleSquad(GetOpponentBattleSquadResponse response, FormationGrid grid,
            List<GameObject> guardsList, Action<Squad.Battle> onComplete)
        {
            // onComplete fires when the counted units reach this total. Units without locations or
            // a guard id are counted without spawning, so they do not block completion.
            int total = response.DefensiveSquad.units.Count;
            int guardsLoaded = 0;

            // Completion fires only when the count equals total, so it fires once; with zero units
            // it is never called, and onComplete never fires.
            void CountGuard()
            {
                if (++guardsLoaded == total)
                {
                    onComplete?.Invoke(response.DefensiveSquad);
                }
            }

            // A null isPIBS counts as false.
            if (response.DefensiveSquad.isPIBS.GetValueOrDefault())
            {
                ChallengeData.IPayload payload = null;
                // A quest challenge needs the flag true and a quest line id; a daily challenge
                // needs only the flag false; with the flag null, payload stays null.
                if (BattleReservationData.IsQuestChallenge.HasValue && BattleReservationData.IsQuestChallenge.Value 
                    && BattleReservationData.QuestLineId.HasValue)
                {
                    payload = new ChallengeData.QuestChallengePayload() 
                    {
                        QuestLineId = BattleReservationData.QuestLineId.Value 
                    };
                }

                if (BattleReservationData.IsQuestChallenge.HasValue && !BattleReservationData.IsQuestChallenge.Value)
                {
                    payload = new ChallengeData.DailyChallengePayload() { ChallengeId = BattleReservationData.ChallengeId };
                }

                // The attacker's leaderboard position is used when known; otherwise one is built
                // from the character's own name, guard, pilot and id.
                var attackerPosition = _characterController.LeaderboardPostion;

                if (attackerPosition == null)
                {
                    attackerPosition = new Position()
                    {
                        Name = _characterController.Name,
                        Guard = _characterController.GuardId,
                        Pilot = _characterController.PilotId,
                        UserName = _characterController.Name,
                        PlayerId = _characterController.Id
                    };
                }

                // Defender guard and pilot ids come from the first unit only; a null id becomes 0.
                ChallengeData = new ChallengeData(attackerPosition, new Position()
                {
                    Name = response.DefensiveSquad.squadName,
                    Guard = response.DefensiveSquad.units.Select(x => x.Guard.Value.Id.GetValueOrDefault()).FirstOrDefault(),
                    Pilot = response.DefensiveSquad.units.Select(x => x.Pilot.Value.Id.GetValueOrDefault()).FirstOrDefault(),
                    UserName = response.DefensiveSquad.squadName
                }, true, payload);
            }

            foreach (Unit unit in response.DefensiveSquad.units)
            {
                if (unit.Locations == null || unit.Guard?.Id == null)
                {
                    CountGuard();
                    continue;
                }
                Location anyGuardLocation = unit.Locations?.First().Value;
                if (anyGuardLocation == null)
                {
                    CountGuard();
                    continue;
                }
                Transform guardOn;

                // The tile is matched on the row and column of the unit's first location; if none
                // matches, null is passed as the parent transform.
                Tile t = grid.Defender.FirstOrDefault(x => x.Info.row == unit.Locations.First().Value.Row && x.Info.col == unit.Locations.First().Value.Column);
                guardOn = t?.transform;
                // The count is raised in each load callback, so onComplete fires once every
                // spawned guard is in guardsList.

                _battleResourceHandler.GetGuardObject(unit, guardOn?.transform,
                        guardObject =>
                        {
                            guardsList.Add(guardObject.gameObject);
                            CountGuard();
                        });
            }
        }

        /// <summary>
        /// Does nothing without a reservation id. Success and error run the same cleanup, so the
        /// reservation is dropped and the battle unloaded whatever the server answers.
        /// </summary>
        public void CancelBattle()
        {
            if (String.IsNullOrEmpty(this.BattleReservationData?.reservationID))
            {
                return;
            }
            _gamesparksController.CancelBattleReservation(OnCancelBattleReservation, OnCancelBattleReservationError,
                this.BattleReservationData.reservationID);
        }

        private void OnCancelBattleReservation(CancelBattleReservationResponse logEventResponse)
        {
            _timer.Terminate = true;
            BattleReservationData = null;
            _battleResourceHandler.UnloadBattle();
        }

        private void OnCancelBattleReservationError(GSError obj)
        {
            _timer.Terminate = true;
            BattleReservationData = null;
            _battleResourceHandler.UnloadBattle();
        }

        /// <summary>
        /// Confirms the held reservation for full playback; the guard stays set until
        /// LoadBattleData ends or an error notice is dismissed.
        /// </summary>
        public void ConfirmBattle()
        {
            if (this._requestingBattle)
            {
                return;
            }
            _requestingBattle = true;
            _battleType = BattleType.BattlePvP.ToString();
            IsReplayBattle = false;
            _gamesparksController.ConfirmBattleStart(BattleReservationData.reservationID, ConfirmBattleCallback,
                OnChallengePlayerError);
        }

        /// <summary>
        /// Sends the same confirm request, but the reply goes to the outcome view without playback.
        /// </summary>
        public void QuickBattle()
        {
            if (this._requestingBattle)
            {
                return;
            }
            _requestingBattle = true;
            _battleType = BattleType.BattlePvP.ToString();

            _gamesparksController.ConfirmBattleStart(BattleReservationData.reservationID, ConfirmQuickBattleCallback,
                OnChallengePlayerError);
        }

        /// <summary>
        /// Resets per-battle request state; BattleData, ChallengeData and the cached response are
        /// left as they are.
        /// </summary>
        public void UnloadBattle()
        {
            _timer.Terminate = true;
            _requestingBattle = false;
            BattleReservationData = null;
            _activeBattleId = string.Empty;
        }

        /// <summary>
        /// Returns false with no notice while a request is pending. Returns false with a notice,
        /// clearing challenge and reservation, when either player id is empty or the defender is
        /// the local character. Otherwise it records the challenge, requests a reservation and
        /// returns true.
        /// </summary>
        public bool ChallengePlayer(ChallengeData challengeData)
        {
            if (this._requestingBattle)
            {
                return false;
            }

            if (string.IsNullOrEmpty(challengeData?.Defender?.PlayerId) ||
                string.IsNullOrEmpty(challengeData?.Attacker?.PlayerId))
            {
                ChallengeData = null;
                this.BattleReservationData = null;
                _signalBus.Fire(new NoticeSignal(ScriptLocalization.Errors.challengeError, ButtonTextId.Ok));
                return false;
            }

            if (challengeData.Defender.PlayerId == _characterController.Id)
            {
                ChallengeData = null;
                this.BattleReservationData = null;
                _signalBus.Fire(new NoticeSignal(ScriptLocalization.Errors.challengeSelf, ButtonTextId.Ok));
                return false;
            }

            ChallengeData = challengeData;
            this.BattleReservationData = null;
            // The guard is set after the request call; ReserveBattleCallback clears it again.
            _gamesparksController.RequestBattle(ReserveBattleCallback, ChallengeData.Defender.PlayerId,
                ChallengeData.Defender.Rank, OnChallengePlayerError);

            _battleType = BattleType.BattlePvP.ToString();
            this._requestingBattle = true;
            _timer.Terminate = true;
            return true;
        }

        /// <summary>
        /// Only stores the challenge; no request or view change happens here.
        /// </summary>
        public void ChallengePibs(ChallengeData challengeData)
        {
            ChallengeData = challengeData;
        }

        /// <summary>
        /// Goes back to Arena when the "arena" feature is active, else to Lounge.
        /// </summary>
        private States ArenaOrLoungeState()
        {
            return this._featureController.FeatureActive("arena") ? States.Arena : States.Lounge;
        }

        /// <summary>
        /// Shared error handler for reserve and confirm requests. The guard is only cleared when
        /// the notice's button or its close action runs, so no new request starts while the error
        /// is shown.
        /// </summary>
        private void OnChallengePlayerError(GSError gsError)
        {
            ChallengeData = null;
            this.BattleReservationData = null;
            _timer.Terminate = true;
            UnityEngine.Events.UnityAction retryAction = () =>
            {
                _signalBus.Fire(new ChangeViewSignal(ArenaOrLoungeState()));
                _requestingBattle = false;
            };
            _signalBus.Fire(new NoticeSignal(
                new NoticeButtonData(retryAction, ButtonTextId.Ok, ButtonIconType.None), retryAction, gsError));
            _signalBus.Fire(new Signal(Source.GameSparks, Status.Failed, GetType().Name));
        }

        /// <summary>
        /// A reply without reservationData shows an invalid-reservation notice that leads back to
        /// Arena or Lounge. Otherwise the timer runs from now until expireAt, and the Formation
        /// view opens.
        /// </summary>
        private void ReserveBattleCallback(RequestBattleResponse response)
        {
            
            _requestingBattle = false;
            if (response.reservationData == null)
            {
                _requestingBattle = false;
                _timer.Terminate = true;
                _signalBus.Fire(new NoticeSignal(ScriptLocalization.Errors.invalid_reservation,
                    new NoticeButtonData(() => { _signalBus.Fire(new ChangeViewSignal(ArenaOrLoungeState())); },
                        ButtonTextId.Ok, ButtonIconType.None),
                    () =>
                    {
                        _signalBus.Fire(new ChangeViewSignal(ArenaOrLoungeState()));
                    }
                ));

                _signalBus.Fire(new Signal(Source.GameSparks, Status.Failed, GetType().Name));
                return;
            }
            // expireAt is read as Unix milliseconds, treated as UTC, then converted to local time;
            // 1,000 is one second past the epoch in UTC.
            _timer.SetTimer(DateTime.Now, DateTimeOffset.FromUnixTimeMilliseconds(response.reservationData.expireAt).DateTime.ToLocalTime());
            BattleReservationData = response.reservationData;
            _signalBus.Fire(new ChangeViewSignal(States.Formation, "Battle", false));
            _signalBus.Fire(new Signal(Source.GameSparks, Status.Complete, GetType().Name));
        }

        /// <summary>
        /// Attacker and defender are built from fixed values and localized role names, since only
        /// an id is at hand. _battleType is not changed here, and the Battle view change fires
        /// right after the request rather than on reply.
        /// </summary>
        public void LoadBattleByReservationId(string id)
        {
            var attacker = new Position()
            {
                Average = 1,
                Guard = 1,
                Instance = _characterController.InstanceInfo.InstanceId,
                Level = 0,
                Name = ScriptLocalization.Common.Attacker,
                Pilot = 1,
                PlayerId = "",
                Rank = 0,
                Team = new Data.Characters.Team(),
                When = null
            };
            var defender = new Position()
            {
                Average = 1,
                Guard = 1,
                Instance = _characterController.InstanceInfo.InstanceId,
                Level = 0,
                Name = ScriptLocalization.Common.Defender,
                Pilot = 1,
                PlayerId = "",
                Rank = 0,
                Team = new Data.Characters.Team(),
                When = null
            };

            IsReplayBattle = false;
            ChallengeData = new ChallengeData(attacker, defender, false);
            _activeBattleId = id;
            _gamesparksController.GetBattle(OnGetBattleResponseReceived, null, _activeBattleId, 0);
            _signalBus.Fire(new ChangeViewSignal(States.Battle));
        }

        /// <summary>
        /// Replays a past battle from its summary, using each side's rank before the battle and -1
        /// for guard and pilot; the Start_Battle tutorial hook fires before GetBattle.
        /// </summary>
        public void LoadBattle(BattleSummary battleSummary)
        {
            var attacker = new Position()
            {
                Average = battleSummary.Attacker.Average,
                Guard = -1,
                Instance = _characterController.InstanceInfo.InstanceId,
                Level = battleSummary.Attacker.Level,
                Name = battleSummary.Attacker.Name,
                Pilot = -1,
                PlayerId = battleSummary.Attacker.PlayerID,
                Rank = battleSummary.Attacker.RankBefore,
                Team = battleSummary.Attacker.Team
            };
            var defender = new Position()
            {
                Average = battleSummary.Defender.Average,
                Guard = -1,
                Instance = _characterController.InstanceInfo.InstanceId,
                Level = battleSummary.Defender.Level,
                Name = battleSummary.Defender.Name,
                Pilot = -1,
                PlayerId = battleSummary.Defender.PlayerID,
                Rank = battleSummary.Defender.RankBefore,
                Team = battleSummary.Defender.Team
            };

            IsReplayBattle = true;

            this._battleType = BattleType.BattleReplay.ToString();

            ChallengeData = new ChallengeData(attacker, defender, false);
            _activeBattleId = battleSummary.BattleID;

            _signalBus.Fire(new TutorialSignal(TutorialHooks.Start_Battle));

            this._gamesparksController.GetBattle(OnGetBattleResponseReceived, null, _activeBattleId, 0);
        }

        /// <summary>
        /// The attacker's guard and pilot come from the squad's first unit and its rank is one
        /// below the character's; the battle itself is the local tutorial_battle resource.
        /// </summary>
        public void LoadTutorialBattle(Squad squad)
        {
            var attacker = new Position()
            {
                Average = 1,
                Guard = squad.Units.FirstOrDefault().Guard.Value.Id.Value,
                Instance = _characterController.InstanceInfo.InstanceId,
                Level = 1,
                Name = _characterController.Name,
                Pilot = squad.Units.FirstOrDefault().Pilot.Value.Id.Value,
                PlayerId = _characterController.Id,
                Rank = _characterController.Rank - 1,
                Team = _characterController.Team
            };
            var defender = new Position()
            {
                Average = 1,
                Guard = -1,
                Instance = _characterController.InstanceInfo.InstanceId,
                Level = 1,
                Name = "Tutorial",
                Pilot = -1,
                PlayerId = String.Empty,
                Rank = _characterController.Rank,
                Team = null
            };

            IsReplayBattle = true;

            this._battleType = BattleType.BattleReplay.ToString();

            ChallengeData = new ChallengeData(attacker, defender, false);
            _activeBattleId = "tutorial_battle";
            _coroutineHelper.RunCoroutine(LoadDebugBattle("tutorial_battle", true, squad));
        }

        /// <summary>
        /// Applies drop tables and delivered rewards from the cached confirm response, each only if
        /// present, then clears the cache so a second call does nothing.
        /// </summary>
        public void ProcessOutcomeRewards()
        {
            if (this._cachedBattleResponse != null)
            {
                if (this._cachedBattleResponse.DropTableDetails != null)
                {
                    this._rewardService.ProcessDropTableDetails(this._cachedBattleResponse);
                }
                if (this._cachedBattleResponse.RewardsDelivered != null)
                {
                    this._rewardService.ProcessRewards(this._cachedBattleResponse);
                }
            }
            this._cachedBattleResponse = null;
        }

        /// <summary>
        /// Reservation and timer are closed, the battle id and data are stored, and the full load
        /// begins; _requestingBattle stays set until LoadBattleData finishes.
        /// </summary>
        private void ConfirmBattleCallback(ConfirmBattleStartResponse aResponse)
        {
            _timer.Terminate = true;
            // The confirmed battle has used the reservation up, so leaving the formation for it
            // asks no retreat.
            BattleReservationData = null;
            this._activeBattleId = aResponse.BattleID;

            // Averages are replaced only when both are non-zero; 0 and 1500 keep the previous
            // values.
            if (aResponse.AttackerAverage != 0 && aResponse.DefenderAverage != 0)
            {
                ChallengeData.Attacker.Average = aResponse.AttackerAverage;
                ChallengeData.Defender.Average = aResponse.DefenderAverage;
            }

            BattleData = aResponse.BattleData;
            // Kept so that rewards can be applied later by ProcessOutcomeRewards.
            this._cachedBattleResponse = aResponse;
            _timer.Terminate = true;
            _signalBus.Fire(new TutorialSignal(TutorialHooks.Battle_Started));
            _signalBus.Fire(new ChangeViewSignal(States.BattleLoadingData, _battleType));
            _coroutineHelper.RunCoroutine(LoadBattleData());
        }

        /// <summary>
        /// Builds outcome parameters from the server's winning team and the current ChallengeData.
        /// BattleData and the cached response are not touched, so ProcessOutcomeRewards does not
        /// see this reply.
        /// </summary>
        private void ConfirmQuickBattleCallback(ConfirmBattleStartResponse aResponse)
        {
            this._activeBattleId = aResponse.BattleID;
            var parameters = new OutcomeView.Parameters(aResponse.WinningTeam, this.ChallengeData);

            this._requestingBattle = false;

            _timer.Terminate = true;
            BattleReservationData = null;
            _signalBus.Fire(new ChangeViewSignal(States.Outcome, parameters));
        }

        /// <summary>
        /// Reached by replays and reservation-id loads; BattleData is set before the load coroutine
        /// starts polling for it.
        /// </summary>
        private void OnGetBattleResponseReceived(GetBattleResponse response)
        {
            BattleData = response.Battle;
            _timer.Terminate = true;
            _signalBus.Fire(new ChangeViewSignal(States.BattleLoadingData, _battleType));
            _coroutineHelper.RunCoroutine(LoadBattleData());
        }

        /// <summary>
        /// A call made while a parse is running returns without parsing. On a parse error the
        /// exception is logged, BattleData keeps its earlier value, and a notice offers the way
        /// back to Lounge.
        /// </summary>
        private void DeserializeBattleData(string json)
        {
            if (_isDeserializing)
            {
                return;
            }

            _isDeserializing = true;

            try
            {
                BattleData = JsonConvert.DeserializeObject<BattleData>(json);
            }
            catch (Exception e)
            {
                Debug.LogError(e);

                _signalBus.Fire(new NoticeSignal(ScriptLocalization.Errors.battleJsonDeserialize,
                    NoticeButtonData.Factory.WithoutIconBlueSetup(ButtonTextId.Ok, () =>
                        {
                            _timer.Terminate = true;
                            _signalBus.Fire(new Signal(Source.Device, Status.Failed, GetType().Name));
                            _signalBus.Fire(new ChangeViewSignal(States.Lounge, null, false));
                        }),
                    () =>
                    {
                        _timer.Terminate = true;
                        _signalBus.Fire(new Signal(Source.Device, Status.Failed, GetType().Name));
                        _signalBus.Fire(new ChangeViewSignal(States.Lounge, null, false));
                    })
                );
            }
            // Reset after the catch, so waiting coroutines resume whether the parse succeeded or
            // failed.
            _isDeserializing = false;
        }

        /// <summary>
        /// Ignored when no reservation is held, which covers confirmed, cancelled and unloaded
        /// battles. Otherwise an expiry notice leads back to Arena or Lounge, and the blocker is
        /// marked failed.
        /// </summary>
        private void Timer_OnTimerComplete(object sender, TimerCompleteArgs args)
        {
            if (BattleReservationData == null)
            {
                return;
            }
            // The server no longer holds the expired reservation, so the way back asks no retreat.
            BattleReservationData = null;
            _signalBus.Fire(new NoticeSignal(ScriptLocalization.Errors.reservation_expired,
                    new NoticeButtonData(() => { this._signalBus.Fire(new ChangeViewSignal(ArenaOrLoungeState())); },
                        ButtonTextId.Ok, ButtonIconType.None),
                    () =>
                    {
                        this._signalBus.Fire(new ChangeViewSignal(ArenaOrLoungeState()));
                    }
                ));

            this._signalBus.Fire(new Signal(Source.GameSparks, Status.Failed, GetType().Name));
        }
    }
}
