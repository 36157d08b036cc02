/*
 * Builds one PilotVisual per squad unit and keeps three of them on screen: the unit at the chosen
 * index and its neighbours. Move drives a swipe between units from a signed percentage. Initialize
 * creates the visuals, picks the trio and then places them; the other public calls work on that
 * list and trio. The list order follows the units list, and UpdatePortraits assumes the same order
 * and count. While the controller is enabled, each UpdatePilotVisualsSignal refreshes every
 * portrait from the current squad.
 */
using System.Linq;
using UnityEngine;
using Zenject;
using System.Collections.Generic;
using System;
using CaldaNex.Interfaces;
using CaldaNex.Data.Equipment;
using CaldaNex.Data.Squads;
using CaldaNex.Data.Common;

namespace CaldaNex.View.Common.Pilot
{
    public class PilotVisualController : MonoBehaviour
    {
        #region SerializedFields

        [SerializeField]
        RectTransform _pilotVisualsParent;

        [SerializeField]
        RectTransform _farLeftTarget;
        [SerializeField]
        RectTransform _leftTarget;
        [SerializeField]
        RectTransform _middleTarget;
        [SerializeField]
        RectTransform _rightTarget;
        [SerializeField]
        RectTransform _farRightTarget;
        
        #endregion SerializedFields

        #region ClassAttributes

        SignalBus _signalBus;

        ISquadController _squadController;
        IGameItemController _gameItemController;
        IAssetController _assetController;

        PilotVisual.Factory _pilotVisualFactory;

        /// <summary>
        /// One visual per unit, in the order of the units list passed to Initialize.
        /// </summary>
        List<PilotVisual> _pilotVisuals;

        /// <summary>
        /// The visible trio; left is null for the first unit and right is null for the last, and
        /// every use goes through ?. to allow that.
        /// </summary>
        PilotVisual _leftPilotVisual;
        PilotVisual _middlePilotVisual;
        PilotVisual _rightPilotVisual;

        #endregion ClassAttributes

        #region Constructor

        [Inject]
        public void Construct(
            IGameItemController gameItemController,
            IAssetController assetController,
            PilotVisual.Factory pilotVisualFactory,
            ISquadController squadController,
            SignalBus signalBus
        )
        {
            _gameItemController = gameItemController;
            _pilotVisualFactory = pilotVisualFactory;
            _assetController = assetController;
            _signalBus = signalBus;
            _squadController = squadController;
            _pilotVisuals = new List<PilotVisual>();
        }

        #endregion Constructor

        #region UnityMethods

        void OnEnable()
        {
            _signalBus.Subscribe<UpdatePilotVisualsSignal>(OnUpdatePilotVisualsSignalReceived);
        }

        void OnDisable()
        {
            _signalBus.Unsubscribe<UpdatePilotVisualsSignal>(OnUpdatePilotVisualsSignalReceived);
        }

        #endregion UnityMethods

        #region PublicMethods

        public void Initialize(List<Unit> units, int index)
        {
            CreatePilotVisuals(units);
            AssignPositionedPilotVisuals(index);
            SetInitialPositions();
        }

        public void Dispose()
        {
            // Destroys the game objects but leaves the list still holding them; the next
            // Initialize replaces the list.
            _pilotVisuals.ForEach(x =>
            {
                Destroy(x.gameObject);
            });
        }

        public void UpdatePortraits(List<Unit> units)
        {
            for (int i = 0; i < units.Count; i++)
            {
                var squadUnit = units[i];

                // A missing pilot, or a missing or negative item id, clears the portrait; Show
                // then keeps that slot's image disabled.
                if (squadUnit.Pilot == null)
                {
                    // i indexes _pilotVisuals directly, so more units than visuals throws
                    // ArgumentOutOfRangeException.
                    _pilotVisuals[i].ChangeSprite(null);
                    continue;
                }

                int itemId = squadUnit.Pilot.Value.Id ?? -1;

                if (itemId < 0)
                {
                    _pilotVisuals[i].ChangeSprite(null);
                    continue;
                }

                // Id is known to be non-null here, so the fallback to itemId never changes the
                // value.
                var sprite = _assetController.GetPilotPortrait(squadUnit.Pilot.Value.Id ?? itemId);

                _pilotVisuals[i].ChangeSprite(sprite);
            }
        }

        public void AssignPositionedPilotVisuals(int index)
        {
            // Hiding every visual first leaves only the new trio active.
            _pilotVisuals.ForEach(x => x.Hide());

            // E.g. with four visuals and index 3, left is visual 2, middle is visual 3 and right
            // is null; index 0 gives no left. An index outside the list throws from the indexer.
            _leftPilotVisual = index == 0 ? null : _pilotVisuals[index - 1];
            _middlePilotVisual = _pilotVisuals[index];
            _rightPilotVisual = index == _pilotVisuals.Count - 1 ? null : _pilotVisuals[index + 1];

            _leftPilotVisual?.Show();
            _middlePilotVisual?.Show();
            _rightPilotVisual?.Show();
        }

        public void Move(float percentage)
        {
            // A positive percentage slides the trio one slot left, so the right unit comes to the
            // middle; a negative one slides it right. The fades are paired: at 0.25 the middle is
            // a quarter of the way to inactive and the incoming unit three quarters. The two cross
            // at 0.5, and at 1 the incoming unit is fully active.
            if (percentage > 0)
            {
                _leftPilotVisual?.MoveAndResizeByPercentage(_leftTarget, _farLeftTarget, percentage);
                _middlePilotVisual?.MoveAndResizeByPercentage(_middleTarget, _leftTarget, percentage);
                _rightPilotVisual?.MoveAndResizeByPercentage(_rightTarget, _middleTarget, percentage);

                _middlePilotVisual?.ChangeColorFromActiveToInactiveByPercentage(percentage);
                _rightPilotVisual?.ChangeColorFromActiveToInactiveByPercentage(1f - percentage);
            }
            else
            {
                // Zero lands here. Every visual stays at its start slot, the middle is fully
                // active and the left fully inactive, while the right keeps its current colour.
                _leftPilotVisual?.MoveAndResizeByPercentage(_leftTarget, _middleTarget, -percentage);
                _middlePilotVisual?.MoveAndResizeByPercentage(_middleTarget, _rightTarget, -percentage);
                _rightPilotVisual?.MoveAndResizeByPercentage(_rightTarget, _farRightTarget, -percentage);

                _middlePilotVisual?.ChangeColorFromActiveToInactiveByPercentage(-percentage);
                _leftPilotVisual?.ChangeColorFromActiveToInactiveByPercentage(1f + percentage);
            }
        }

        #endregion PublicMethods

        #region PrivateMethods
        
        private void CreatePilotVisuals(List<Unit> units)
        {
            // A fresh list replaces the old one, so visuals from an earlier Initialize are no
            // longer tracked here.
            _pilotVisuals = new List<PilotVisual>();

            foreach (var squadUnit in units)
            {
                if (squadUnit.Pilot == null)
                {
                    // Empty slots still get a visual so list positions stay aligned with the
                    // units; the visual is named by squadUnit.Index, not by its list position.
                    var pilotVisuals = _pilotVisualFactory.Create(new PilotVisual.Data(_pilotVisualsParent, null, squadUnit.Index, true));
                    _pilotVisuals.Add(pilotVisuals);
                    continue;
                }

                int itemId = squadUnit.Pilot.Value.Id ?? -1;

                if (itemId < 0)
                {
                    var pilotVisuals = _pilotVisualFactory.Create(new PilotVisual.Data(_pilotVisualsParent, null, squadUnit.Index, true));
                    _pilotVisuals.Add(pilotVisuals);
                    continue;
                }

                var sprite = _assetController.GetPilotPortrait(squadUnit.Pilot.Value.Id ?? itemId);

                var portraitVisual = _pilotVisualFactory.Create(new PilotVisual.Data(_pilotVisualsParent, sprite, squadUnit.Index, true));
                _pilotVisuals.Add(portraitVisual);
            }
        }

        private void SetInitialPositions()
        {
            foreach (var pilotVisual in _pilotVisuals)
            {
                // Every visual is first parked at the far-left slot and dimmed, so hidden ones sit
                // off to the side. The trio is then placed on its own slots, with only the middle
                // fully active.
                pilotVisual.MoveAndResizeByPercentage(_farLeftTarget, _farLeftTarget, 0f);
                pilotVisual.ChangeColorFromActiveToInactiveByPercentage(1f);
            }

            _leftPilotVisual?.MoveAndResizeByPercentage(_leftTarget, _leftTarget, 0f);
            _leftPilotVisual?.ChangeColorFromActiveToInactiveByPercentage(1f);

            _middlePilotVisual?.MoveAndResizeByPercentage(_middleTarget, _middleTarget, 0f);
            _middlePilotVisual?.ChangeColorFromActiveToInactiveByPercentage(0f);

            _rightPilotVisual?.MoveAndResizeByPercentage(_rightTarget, _rightTarget, 0f);
            _rightPilotVisual?.ChangeColorFromActiveToInactiveByPercentage(1f);
        }

        #endregion PrivateMethods
        
        #region SignalMethods

        private void OnUpdatePilotVisualsSignalReceived(UpdatePilotVisualsSignal signal)
        {
            // Reads the squad controller's current squad rather than anything in the signal, which
            // carries no data.
            UpdatePortraits(_squadController.CurrentSquad.Units);
        }

        #endregion SignalMethods
    }

    /// <summary>
    /// Empty marker signal; firing it makes any enabled controller refresh its portraits.
    /// </summary>
    public class UpdatePilotVisualsSignal
    {

    }
}
