/*
 * Fills in and shows a popup that describes one unit whenever a Signal arrives on the SignalBus.
 * Initialize subscribes to that signal and Dispose unsubscribes. OnViewUnitDetails decides which
 * squad the unit belongs to and which navigation buttons to show. UpdateUnitValues then clears the
 * old contents and rebuilds the pilot, guard, attack names, star rating, stats and item slots.
 * Pilot positions and stats arrive through callbacks, so they can fill in after the popup is
 * already active. StateSignal fires false on every clear and true on every show, so listeners see
 * each refresh as a hide followed by a show.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Data.Battle;
using CaldaNex.Data.Battle.Character;
using CaldaNex.Data.Common;
using CaldaNex.Data.Equipment;
using CaldaNex.Data.Squads;
using CaldaNex.Interfaces;
using I2.Loc;
using MovementEffects;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex.View.Formation {
    public class UnitDetailsPopup : MonoBehaviour, IInitializable, IDisposable {
        /// <summary>
        /// Holds every ItemCard that FillSlot spawns, so Clear can return each one to
        /// _itemCardPool.
        /// </summary>
        private readonly List<ItemCard> _itemCards = new List<ItemCard>();

        private ItemCard.Pool _itemCardPool;
        private IGameItemController _gameItemController;
        private IStatController _statController;
        private ISquadController _squadController;
        private ILocalizationController _localizationController;
        private ICoroutineController _coroutineController;
        private GuardObject.Factory _guardFactory;
        private IAssetController _assetController;
        private SignalBus _signalBus;

        private Unit _currentUnit;
        /// <summary>
        /// Null when the unit's squad could not be found; NextUnit and PreviousUnit then do
        /// nothing.
        /// </summary>
        private Squad _currentSquad;

        [SerializeField] private Button PreviousButton;
        [SerializeField] private Button NextButton;

        [SerializeField] private Image FormationImage;

        [SerializeField] private Image GuardImage;
        [SerializeField] private Image GuardBorder;

        [SerializeField] private Image PilotImage;
        [SerializeField] private Image PilotBorder;

        [SerializeField] private Image StarRatingBorder;

        [SerializeField] private Localize UnitName;
        [SerializeField] private Localize Description;

        [SerializeField] private TMPro.TextMeshProUGUI StarRating;

        [SerializeField] private RectTransform[] Items;
        [SerializeField] private RectTransform[] Stats;
        [SerializeField] private Sprite ValidPositionSprite;
        [SerializeField] private Image[] Positions;

        [Header("3D Guard")]
        [SerializeField] private Transform ThreeDTransform;
        private GameObject _threeDGameObject;

        [SerializeField] private Scrollbar Scrollbar;

        /// <summary>
        /// Asks the popup to show a unit. Squad may be null, and the controller's current squad is
        /// then tried instead.
        /// </summary>
        public class Signal {
            public readonly Squad Squad;
            public readonly Unit Unit;

            public Signal(Squad squad, Unit unit) {
                Squad = squad;
                Unit = unit;
            }
        }

        /// <summary>
        /// Fired with false on each Clear and with true once a unit has been shown.
        /// </summary>
        public class StateSignal {
            public readonly bool IsVisible;

            public StateSignal(bool isVisible) {
                IsVisible = isVisible;
            }
        }

        [Inject]
        public void Construct(ItemCard.Pool itemPool, IGameItemController gameItemController, IStatController statController, ICoroutineController coroutineController, ISquadController squadController, 
            ILocalizationController localizationController, GuardObject.Factory guardFactory, SignalBus signalBus, IAssetController assetController) {
            _signalBus = signalBus;
            _guardFactory = guardFactory;
            _localizationController = localizationController;
            _squadController = squadController;
            _itemCardPool = itemPool;
            _gameItemController = gameItemController;
            _statController = statController;
            _coroutineController = coroutineController;
            _assetController = assetController;
        }

        public void Initialize() {
            _signalBus.Subscribe<Signal>(OnViewUnitDetails);
        }

        public void Dispose() {
            _signalBus.TryUnsubscribe<Signal>(OnViewUnitDetails);
        }

        private void OnViewUnitDetails(Signal signal) {
            if (signal.Unit == null) {
                return;
            }

            // With no squad in the signal, the current squad is used only if its entry at the
            // unit's Index is this same unit. That lookup needs Index to lie within the current
            // squad's Units.
            _currentSquad = signal.Squad ?? (_squadController.CurrentSquad.Units[signal.Unit.Index] == signal.Unit ? _squadController.CurrentSquad : null);
            _currentUnit = signal.Unit;

            if (_currentSquad == null) {
                PreviousButton.gameObject.SetActive(false);
                NextButton.gameObject.SetActive(false);
            } else {
                // Next appears only if a later unit exists and is fully equipped. With four units
                // at Index 2 it depends on Units[3]; at Index 3 it is hidden.
                var displayNextButton = _currentUnit.Index < _currentSquad.Units.Count - 1 && _currentSquad.Units[_currentUnit.Index + 1].IsFullyEquipped;
                
                NextButton.gameObject.SetActive(displayNextButton);
                PreviousButton.gameObject.SetActive(_currentUnit.Index != 0);
            }
            
            UpdateUnitValues();
        }

        private void UpdateUnitValues() {
            // Clear hides the popup and despawns the old cards before anything is rebuilt. The
            // popup becomes active again only at the end of this method.
            Clear();

            if (_currentUnit == null) {
                return;
            }

            // The number shown is 1-based, so Index 0 is shown as 1.
            UnitName.BindString("NAME", $"{_currentUnit.Index + 1}");

            var pilot = _gameItemController.GetItem(_currentUnit.Pilot);

            // A GSItem equal to its default value means the slot is empty. A missing star rating
            // counts as 1.
            if (!pilot.Equals(default(GSItem))) {
                PilotImage.overrideSprite = _assetController.GetItemIcon(pilot.ItemID);
                PilotBorder.material = _assetController.GetQualityMaterial(ItemQualityConverter.ConvertStarRating(pilot.StarRating ?? 1));

                var positionIDs = new List<PilotIdGridIdData>();
                // Requests positions for this one pilot with gridID -1. The callback reads the
                // result keyed by the pilot's ID as a string and passes it to SetPositions.
                var pilotPosition = new PilotIdGridIdData { gridID = -1, pilotID = (pilot.ItemID).Value };
                
                positionIDs.Add(pilotPosition);
                
                _gameItemController.GetPilotPositions(positionIDs, (infos) => { SetPositions(infos[pilot.ItemID.ToString()]); });
            } else {
                PilotImage.overrideSprite = null;
                PilotBorder.material = _assetController.GetQualityMaterial(ItemQuality.Basic);
            }

            var guard = _gameItemController.GetItem(_currentUnit.Guard);

            if (!guard.Equals(default(GSItem))) {
                GuardImage.overrideSprite = _assetController.GetItemIcon(guard.ItemID);
                StarRatingBorder.material = _assetController.GetQualityMaterial(ItemQualityConverter.ConvertStarRating(guard.StarRating ?? 1));
                GuardBorder.material = _assetController.GetQualityMaterial(ItemQualityConverter.ConvertStarRating(guard.StarRating ?? 1));

                // All three attack lines are bound. Guard special attacks take names from the
                // "Battle/Attack/Name" category as far as SpecialAttackIDs reaches, and the rest
                // show the disabled text, so two IDs leave ATTACK_3 disabled.
                for (var i = 0; i < 3; i++) {
                    Description.BindString($"ATTACK_{i + 1}", i < guard.CustomAttributes.SpecialAttackIDs.Length ? _localizationController.GetTranslation(guard.CustomAttributes.SpecialAttackIDs[i].ToString(), "Battle/Attack/Name") : _localizationController.GetTranslation("DetailedUnitPopup/fusionAttackDisabled"));
                }
            } else {
                GuardImage.overrideSprite = null;
                GuardBorder.material = _assetController.GetQualityMaterial(ItemQuality.Basic);

                for (var i = 0; i < 3; i++) {
                    Description.BindString($"ATTACK_{i + 1}", _localizationController.GetTranslation("DetailedUnitPopup/fusionAttackDisabled"));
                }
            }

            // F2 gives two decimals, so 3.5 is shown as "3.50".
            StarRating.text = _currentUnit.StarRating.ToString("F2");

            // Stats are calculated for a one-element list, so the callback reads entry 0.
            _statController.CalculateUnitsStats(new List<Unit> { _currentUnit }, (structure) => {
                OnStatsCalculated(structure[0].stats);
            });

            // Slots 0 to 3 hold weapon, armor, core and sensor, in the order of the Items array.
            // FillSlot ignores any index outside that array.
            FillSlot(0, _currentUnit.Weapon);
            FillSlot(1, _currentUnit.Armor);
            FillSlot(2, _currentUnit.Core);
            FillSlot(3, _currentUnit.Sensor);

            _signalBus.Fire(new StateSignal(true));
            gameObject.SetActive(true);
        }

        private void FillSlot(int index, ItemData? unitItemData) {
            if (index < 0 || index >= Items.Length) return;
            
            var item = _itemCardPool.Spawn(new ItemCard.CreationParams(unitItemData, Items[index], false, ItemCard.CreationParams.ContextType.FormationView_UnitDetailsPopup));
            
            _itemCards.Add(item);
        }

        /// <summary>
        /// MEC coroutine. It parents target under ThreeDTransform and waits until target is active
        /// in the hierarchy. It then resets target to scale 2 and shrinks it by 10% each frame
        /// while IntersectsFrustum is true, so the scale goes 2, 1.8, 1.62 and so on.
        /// </summary>
        private IEnumerator<float> ResetObject(GameObject target, int health, int energy) {
            if (target == null)
                yield break;

            target.transform.SetParent(ThreeDTransform);

            while (!target.gameObject.activeInHierarchy) {
                yield return Timing.WaitForOneFrame;
            }

            target.transform.localPosition = Vector3.zero;
            target.transform.localRotation = Quaternion.identity;
            target.transform.localScale = Vector3.one * 2f;

            while (IntersectsFrustum()) {
                target.transform.localScale *= 0.9f;

                yield return Timing.WaitForOneFrame;
            }
        }

        /// <summary>
        /// Returns true when any of the eight corners of the box collider's world bounds lies
        /// outside the view of the Camera found among ThreeDTransform's parents, that is, when the
        /// box is not fully visible. Returns false when there is no 3D object.
        /// </summary>
        private bool IntersectsFrustum() {
            if (!_threeDGameObject) {
                return false;
            }

            var boxCollider = _threeDGameObject.GetComponent<BoxCollider>();

            var min = boxCollider.bounds.min;
            var max = boxCollider.bounds.max;

            var bounds = new[]
            {
                    boxCollider.bounds.min,
                    boxCollider.bounds.max,
                    new Vector3(min.x, min.y, max.z),
                    new Vector3(min.x, max.y, min.z),
                    new Vector3(min.x, max.y, max.z),
                    new Vector3(max.x, min.y, min.z),
                    new Vector3(max.x, min.y, max.z),
                    new Vector3(max.x, max.y, min.z),
            };

            var planes = GeometryUtility.CalculateFrustumPlanes( ThreeDTransform.GetComponentInParent<Camera>());

            foreach (var frustumPlane in planes) {
                // Frustum plane normals point inward, so a corner on the negative side of any
                // plane is outside the view.
                if (bounds.Any(point => !frustumPlane.GetSide(point))) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the popup to its empty state. It destroys the generated stat entries, fires
        /// StateSignal(false), hides the popup and returns all item cards to the pool. It runs
        /// first in every refresh as well as in Close.
        /// </summary>
        private void Clear() {
            if (_threeDGameObject) {
                DestroyImmediate(_threeDGameObject);
            }

            UnitName.BindString("NAME", string.Empty); 

            for (var i = 0; i < 3; i++) {
                Description.BindString($"ATTACK_{i + 1}", _localizationController.GetTranslation("DetailedUnitPopup/fusionAttackDisabled"));
            }

            PilotImage.overrideSprite = null;
            GuardImage.overrideSprite = null;
            PilotBorder.material = _assetController.GetQualityMaterial(ItemQuality.Basic);
            GuardBorder.material = _assetController.GetQualityMaterial(ItemQuality.Basic);

            foreach (var stat in Stats) {
                for (var i = stat.childCount - 1; i >= 0; i--) {
                    Destroy(stat.GetChild(i).gameObject);
                }
            }

            _signalBus.Fire(new StateSignal(false));

            gameObject.SetActive(false);
            // Sets the scrollbar back to value 1 before the next unit is shown.
            Scrollbar.value = 1f;
            
            _itemCards.ForEach(x => _itemCardPool.Despawn(x));
            _itemCards.Clear();
        }

        private void OnStatsCalculated(GSItem.Stats obj) {
            _statController.PopulateStats(Stats, obj, false);
        }

        public void Close() {
            Clear();
        }
        
        public void NextUnit() {
            ChangeUnit(true);
        }

        public void PreviousUnit() {
            ChangeUnit(false);
        }

        /// <summary>
        /// The new index is clamped to the squad, so Previous on the first unit or Next on the last
        /// shows the same unit again. The buttons follow the same rule as in OnViewUnitDetails, and
        /// then the whole popup is rebuilt.
        /// </summary>
        private void ChangeUnit(bool next) {
            if (_currentSquad == null) {
                return;
            }
            
            var index = Mathf.Clamp(_currentUnit.Index + (next ? 1 : -1), 0, _currentSquad.Units.Count - 1);
            var displayNextButton = index < _currentSquad.Units.Count - 1 && _currentSquad.Units[index + 1].IsFullyEquipped;
            
            _currentUnit = _currentSquad.Units[index];
            
            NextButton.gameObject.SetActive(displayNextButton);
            PreviousButton.gameObject.SetActive(_currentUnit.Index != 0);
            
            UpdateUnitValues();
        }

        /// <summary>
        /// Positions is read as a grid with three rows: slot i matches an entry whose col * 3 + row
        /// equals i, so col 1, row 2 is slot 5. A slot gets ValidPositionSprite only if such an
        /// entry has isValid true and no obstacle. A null isValid counts as false here, unlike in
        /// FormationGrid.HideInvalidPositions.
        /// </summary>
        internal void SetPositions(TileInfo[] infos) {
            if (infos == null) {
                return;
            }
            
            for (var i = 0; i < Positions.Length; i++) {
                Positions[i].overrideSprite = infos.Any(p => p.col * 3 + p.row == i && p.isValid.GetValueOrDefault() && !p.obstacleID.HasValue) ? ValidPositionSprite : null;
            }
        }
    }
}
