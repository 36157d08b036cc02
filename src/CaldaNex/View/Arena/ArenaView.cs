/*
 * Runs the arena screen: a label for the local player, a list of opponent rows and a 3D guard
 * model with a pilot portrait for the selected row. OnLoad fills the player label from character
 * data and asks the leaderboard controller for opponents; the reply sorts them by rank, rebuilds
 * the rows, selects the row just above the player and fires the arena tutorial hook. Choosing a
 * row highlights it and shows its guard and pilot, and the battle button appears only for other
 * players. _guardId and _pilotId remember what is on screen so the same model or portrait is not
 * loaded twice, and DisposeGuard returns the model to the pool before a new one is spawned.
 */
namespace CaldaNex.View.Arena
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Data.Battle;
    using static Data.Battle.Character.GuardObject;
    using Data.Battle.Character;
    using Data.Equipment;
    using Data.Leaderboard;
    using Data.Squads;
    using CaldaNex.Data.FTUE;
    using Interfaces;
    using MovementEffects;
    using Sirenix.OdinInspector;
    using UI.Animation;
    using UnityEngine;
    using UnityEngine.UI;
    using Zenject;
    using static Sirenix.Utilities.LinqExtensions;

    public class ArenaView : BaseView
    {
        private SignalBus _signalBus;

        private ILeaderboardController _leaderboardController;

        private IGameItemController _gameItemController;

        private IAssetController _assetController;

        private ICharacterController _characterController;

        private IBattleController _battleController;

        private ISquadController _squadController;

        /// <summary>
        /// Rows created by the last PopulateList, in rank order; BuildAnimationSequencer plays
        /// their show animations in this order.
        /// </summary>
        private List<ArenaPositionLabel> _arenaPositionLabels = new List<ArenaPositionLabel>();

        /// <summary>
        /// Opponents from the last reply, sorted by ascending rank.
        /// </summary>
        private List<Position> _positions;

        private ArenaPositionLabel.Factory _positionFactory;

        private ICoroutineController _coroutine;

        /// <summary>
        /// Pool that spawns and takes back guard models by guard id.
        /// </summary>
        private MultiGuardPrefabPool _guardFactory;

        /// <summary>
        /// Id of the pilot whose portrait is shown; -1 means none yet.
        /// </summary>
        private int _pilotId;

        /// <summary>
        /// Id of the guard model now spawned; compared before spawning so the same guard is not
        /// spawned again.
        /// </summary>
        private int _guardId;
        [SerializeField]
        private ArenaPositionLabel _playerLabel;

        [SerializeField]
        private ArenaPositionLabel _opponentLabel;

        [SerializeField]
        private GameObject _battleButton;

        [SerializeField]
        private RectTransform _positionsContainer;

        [SerializeField]
        private Image PilotImage;

        [SerializeField, TabGroup("3D Guard")]
        private Transform GuardContainer;

        [SerializeField, TabGroup("3D Guard")]
        private GuardObject GuardObject;

        [SerializeField, TabGroup("3D Guard")]
        private GameObject GuardShadow;
        [SerializeField, TabGroup("Animation")]
        private UIAnimationSequencer _uiAnimationSequencer;

        /// <summary>
        /// The shadow's scale from the scene, kept so ResetObject can size the shadow from it each
        /// time.
        /// </summary>
        private Vector3 _guardShadowScale;

        /// <summary>
        /// The current squad, read when opponents arrive; used when the player selects their own
        /// row.
        /// </summary>
        private Squad _squad;

        protected override bool WaitForVerification
        {
            get
            {
                return false;
            }
        }

        [Inject]
        public void Construct(
            ILeaderboardController leaderboardController,
            IBattleController battleController,
            IGameItemController gameItemController,
            IAssetController assetController,
            ICoroutineController coroutineController,
            ISquadController squadController,
            ICharacterController characterController,
            ArenaPositionLabel.Factory positionFactory,
            MultiGuardPrefabPool guardFactory,
            SignalBus signalBus)
        {
            this._signalBus = signalBus;
            this._characterController = characterController;
            this._guardFactory = guardFactory;
            this._positionFactory = positionFactory;
            this._assetController = assetController;
            this._coroutine = coroutineController;
            this._gameItemController = gameItemController;
            this._battleController = battleController;
            this._leaderboardController = leaderboardController;
            this._squadController = squadController;

            // Guard and portrait stay hidden until the first opponent reply sets
            // IsLoadingCompleted.
            GuardContainer.gameObject.SetActive(false);
            PilotImage.gameObject.SetActive(false);
            _pilotId = -1;
        }

        protected override void OnLoad(params object[] parameters)
        {
            base.OnLoad(parameters);
            // Shows the player row from character data right away, before the opponents request
            // answers.
            PopulatePlayerLabel(true);
            _leaderboardController.GetOpponents(this.OnGetOpponentsCallbackReceived);
            // Hidden until a row other than the player's is selected.
            _battleButton.gameObject.SetActive(false);

            _guardShadowScale = GuardShadow.transform.localScale;
        }

        protected override void OnDispose()
        {
            DisposeGuard();
        }

        public void Refresh()
        {
            _leaderboardController.GetOpponents(this.OnGetOpponentsCallbackReceived);
        }

        public void BattleCurrent()
        {
            // Challenges the opponent in the highlighted row, starting from the player's current
            // leaderboard position.
            this._battleController.ChallengePlayer(new ChallengeData(_leaderboardController.CurrentPosition, _opponentLabel.Position, false));
        }

        private void OnPositionSelected(ArenaPositionLabel position)
        {
            // PopulateList passes null when no row ranks above the player, and the previous
            // selection then stays.
            if (position == null)
            {
                return;
            }

            // The old row is unhighlighted first so at most one row shows the selected material.
            if (_opponentLabel)
            {
                _opponentLabel.SetHighlighted(false);
            }

            _opponentLabel = position;
            _opponentLabel.SetHighlighted(true);
            // On the player's own row the battle button hides and the signature unit from the
            // squad is shown, when the squad has one with both a pilot and a guard.
            var isPlayer = _opponentLabel.Position.PlayerId == _characterController.Id;
            _battleButton.gameObject.SetActive(!isPlayer);
            if (!isPlayer)
            {
                SpawnPositionGuardAndPilot(_opponentLabel.Position);
            }
            else
            {
                if (_squad?.SignatureUnitIndex != null)
                {
                    if (_squad.Units[_squad.SignatureUnitIndex.Value].Pilot != null &&
                        _squad.Units[_squad.SignatureUnitIndex.Value].Guard != null)
                    {
                        SpawnGuardAndPilot(_squad.Units[_squad.SignatureUnitIndex.Value].Pilot,
                            _squad.Units[_squad.SignatureUnitIndex.Value].Guard);
                    }
                    else
                    {
                        SpawnPositionGuardAndPilot(_opponentLabel.Position);
                    }
                }
                else
                {
                    SpawnPositionGuardAndPilot(_opponentLabel.Position);
                }
            }
        }

        private void OnGetOpponentsCallbackReceived(Position[] receivedPositions, bool isCache)
        {
            // Sorted ascending, so rank 1 comes first and rows are built top down.
            this._positions = receivedPositions.OrderBy(x => x.Rank).ToList();
            // Called without the flag, so the leaderboard's current position is preferred now that
            // it has answered.
            PopulatePlayerLabel();
            PopulateList(isCache);
            // Set before the containers are shown; the spawn methods only show guard and portrait
            // once this is true.
            this.IsLoadingCompleted = true;

            GuardContainer.gameObject.SetActive(true);
            PilotImage.gameObject.SetActive(true);

            // Read after the rows are built; the selection made by PopulateList is never the
            // player's row, so it does not need the squad.
            _squad = _squadController.CurrentSquad;

            _signalBus.Fire(new TutorialSignal(TutorialHooks.Arena_Loaded));
        }

        private void PopulateList(bool isCache)
        {
            // Stops any running row animation and snaps it to its end state before the old rows
            // are destroyed.
            CleanupAnimation();
            _positionsContainer.DestroyChildren();
            _arenaPositionLabels = new List<ArenaPositionLabel>();
            // Max throws on an empty list, so it is only taken when there are rows.
            var digits = this._positions.Count > 0 ? this._positions.Max(x => x.Rank).ToString().Length : 0;
            // Example with ranks 1, 2, 3 (player), 4: rows 1 and 2 get default materials, row 3
            // player materials, and firstPosition ends on row 2, the one just above the player.
            ArenaPositionLabel firstPosition = null;
            var hasFound = false;
            foreach (var position in this._positions)
            {
                var arenaPosition = _positionFactory.Create();
                arenaPosition.transform.SetParent(_positionsContainer);
                arenaPosition.transform.localScale = Vector3.one;
                arenaPosition.SetData(position, digits);
                arenaPosition.OnClickAction = OnPositionSelected;
                _arenaPositionLabels.Add(arenaPosition);
                // Rows after the player's are not reset here; SetData has already set their player
                // flag.
                if (!hasFound)
                {
                    var isPlayer = position.PlayerId.Equals(_characterController.Id);
                    arenaPosition.SetAsPlayer(isPlayer);
                    if (!isPlayer)
                    {
                        firstPosition = arenaPosition;
                    }

                    hasFound = isPlayer;
                }
            }

            // Cached replies skip the entry animation so rows show at once; fresh replies play it
            // from the initial state.
            if (!isCache)
            {
                BuildAnimationSequencer();
                _uiAnimationSequencer.SetAllToInitialState();
                _uiAnimationSequencer.Play(() => { });
            }

            // Selects the row just above the player, or the last row when the player is not
            // listed, or nothing when the player ranks first.
            this.OnPositionSelected(firstPosition);
        }

        private void BuildAnimationSequencer()
        {
            // Groups are rebuilt in row order so the show animations run down the list.
            _uiAnimationSequencer.UIAnimationGroups = new List<UIAnimationGroup>();
            foreach (var arenaPositionLabel in _arenaPositionLabels)
            {
                _uiAnimationSequencer.UIAnimationGroups.Add(arenaPositionLabel.ShowAnimationGroup);
            }
        }

        private void PopulatePlayerLabel(bool useCharacterController = false)
        {
            // With the flag, only the character's own leaderboard position is used; without it,
            // the leaderboard controller's position comes first and the character's is the
            // fallback.
            var data = !useCharacterController
                           ? this._leaderboardController?.CurrentPosition ?? this._characterController?.LeaderboardPostion
                           : this._characterController?.LeaderboardPostion;
            if (data == null)
            {
                // No leaderboard position yet, so the row shows the character's own stats.
                _playerLabel?.SetData(this._characterController);
            }
            else
            {
                // The player label stands alone, so its rank column is sized only from its own
                // rank.
                var digits = data.Rank.ToString().Length;
                _playerLabel?.SetData(data, digits);

                SpawnPositionGuardAndPilot(data);
            }
        }

        private void SpawnGuardAndPilot(ItemData? pilotId, ItemData? guardId)
        {
            // Nothing changes unless both the pilot and the guard carry an id.
            if ((!pilotId.HasValue || !pilotId.Value.Id.HasValue) ||
                (!guardId.HasValue || !guardId.Value.Id.HasValue))
            {
                return;
            }

            // Only a different guard id replaces the model; the old one goes back to the pool
            // first.
            if (this._guardId != guardId.Value.Id)
            {
                DisposeGuard();
                this.GuardObject = this._guardFactory.Spawn(guardId.Value.Id.Value, GuardObject.Setup.Inspection);
                // The spawned model may not be active yet, so ResetObject waits for it before
                // placing it.
                _coroutine.RunCoroutine(this.ResetObject(GuardObject.gameObject, 0, 0));
                GuardContainer.gameObject.SetActive(IsLoadingCompleted);
                this._guardId = guardId.Value.Id.Value;
            }

            // The portrait is loaded only when the pilot id differs from the one on screen.
            if (pilotId.Value.Id != this._pilotId)
            {
                this.PilotImage.sprite = this._assetController.GetPilotPortrait(pilotId.Value.Id.Value);
                this.PilotImage.preserveAspect = true;
                PilotImage.gameObject.SetActive(IsLoadingCompleted);
                this._pilotId = pilotId.Value.Id.Value;
            }
        }

        private void SpawnPositionGuardAndPilot(Position position)
        {
            // Rows with an empty or blank name are skipped, so the current model and portrait
            // stay.
            if (string.IsNullOrWhiteSpace(position.Name))
            {
                return;
            }

            if (this._guardId != position.Guard)
            {
                DisposeGuard();
                this.GuardObject = this._guardFactory.Spawn(position.Guard, GuardObject.Setup.Inspection);
                _coroutine.RunCoroutine(this.ResetObject(GuardObject.gameObject, 0, 0));
                GuardContainer.gameObject.SetActive(IsLoadingCompleted);
                this._guardId = position.Guard;
            }

            if (position.Pilot != this._pilotId)
            {
                this.PilotImage.sprite = this._assetController.GetPilotPortrait(position.Pilot);
                this.PilotImage.preserveAspect = true;
                PilotImage.gameObject.SetActive(IsLoadingCompleted);
                this._pilotId = position.Pilot;
            }
        }

        private IEnumerator<float> ResetObject(GameObject target, int health, int energy)
        {
            target.transform.SetParent(this.GuardContainer);
            // Waits frame by frame until the model is active in the hierarchy, stopping if the
            // model or this view is destroyed meanwhile.
            while (!target.gameObject.activeInHierarchy)
            {
                yield return Timing.WaitForOneFrame;
                if (target == null)
                {
                    yield break;
                }

                if (this == null)
                {
                  yield break;
                }
            }

            // The container sets the model's place, so the local transform is reset to identity.
            target.transform.localPosition = Vector3.zero;
            target.transform.localRotation = Quaternion.identity;
            target.transform.localScale = Vector3.one;
            GuardShadow.gameObject.SetActive(true);
            // The model scale was just set to one, so the shadow ends at the scale recorded in
            // OnLoad.
            GuardShadow.transform.localScale = Vector3.Scale(target.transform.localScale, _guardShadowScale);
        }

        private bool IntersectsFrustum()
        {
            if (!GuardObject)
            {
                return false;
            }

            var box = GuardObject.GetComponent<BoxCollider>();
            var min = box.bounds.min;
            var max = box.bounds.max;
            var bounds = new[]
                         {
                             box.bounds.min,
                             box.bounds.max,
                             new Vector3(
                                 min.x,
                                 min.y,
                                 max.z),
                             new Vector3(
                                 min.x,
                                 max.y,
                                 min.z),
                             new Vector3(
                                 max.x,
                                 min.y,
                                 min.z),
                             new Vector3(
                                 min.x,
                                 max.y,
                                 max.z),
                             new Vector3(
                                 max.x,
                                 min.y,
                                 max.z),
                             new Vector3(
                                 max.x,
                                 max.y,
                                 min.z),
                         };
            var frustumPlanes = GeometryUtility.CalculateFrustumPlanes(this.GuardContainer.GetComponentInParent<Camera>());
            for (int i = 0; i < frustumPlanes.Length; i++)
            {
                Plane frustumPlane = frustumPlanes[i];
                bool allOutside = bounds.Any(point => !frustumPlane.GetSide(point));
                if (allOutside)
                {
                    return true;
                }
            }

            return false;
        }

        private void CleanupAnimation()
        {
            // Snapping to the final state leaves no row half animated when the sequencer is
            // cleared.
            _uiAnimationSequencer.Stop();
            _uiAnimationSequencer.SetAllToFinalState();
            _uiAnimationSequencer.UIAnimationGroups = new List<UIAnimationGroup>();
        }

        private void DisposeGuard()
        {
            // Nothing to release before the first guard is spawned.
            if (GuardObject == null)
            {
                return;
            }

            var guardObject = GuardObject.GetComponent<GuardObject>();
            if (guardObject != null)
            {
                // Goes back to the pool under its own guard id, so the pool can give it out for
                // that id again.
                _guardFactory.DeSpawn(guardObject.GuardId, guardObject);
                GuardObject = null;
            }
            else
            {
                // Objects without a GuardObject component are destroyed instead of pooled.
                Destroy(this.GuardObject);
            }
        }
    }
}
