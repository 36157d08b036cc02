/*
 * Drives one unit's entry in the formation side panel. It shows the unit's guard and pilot icons,
 * quality borders, star rating and stats, and keeps the unit's tile on the grid in step with a
 * guard object spawned on the board. Injection calls Construct, which stores the services and
 * calls Initialize; Initialize spawns the guard and asks, through callbacks, for the pilot's valid
 * tiles and the unit's stats. Drag and click events come from the drag manager while the component
 * is enabled. A finished drag ends in SetTileLocation, which checks the tile, swaps with an
 * occupying unit when both sides allow it, and keeps Tile.CurrentUnit and GuardsLocationTile
 * pointing at each other. While a fully equipped unit is unplaced, a LeanTween nudge prompts the
 * player to place it.
 */
using CaldaNex.Data;
using CaldaNex.Data.Battle;
using CaldaNex.Data.Battle.Character;
using CaldaNex.Data.Common;
using CaldaNex.Data.Equipment;
using CaldaNex.Data.Signals;
using CaldaNex.Data.Squads;
using CaldaNex.Interfaces;
using CaldaNex.UI.Toaster;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex.View.Formation
{
    public class FormationPanelUnit : MonoBehaviour, ICustomDragEventElement
    {
        [SerializeField]
        private Image GuardIcon;
        [SerializeField]
        private Image GuardEmpty;
        [SerializeField]
        private Image PilotIcon;
        [SerializeField]
        private Image PilotEmpty;
        [SerializeField]
        private Material PlacedColor;
        [SerializeField]
        private RectTransform Invalid;
        [SerializeField]
        private Material AvailableColor;
        [SerializeField]
        private Material SelectedColor;
        [SerializeField]
        private RectTransform Information;
        [SerializeField]
        private Image GuardBorder;
        [SerializeField]
        private Image GuardCorner;
        [SerializeField]
        private Image PilotBorder;
        [SerializeField]
        private TextMeshProUGUI UnitName;
        [SerializeField]
        private TextMeshProUGUI UnitStarRating;
        [SerializeField]
        private RectTransform[] Stats;
        [SerializeField]
        private RectTransform Background;
        [SerializeField]
        private UnitMarkerCard _markerCard;
        /// <summary>
        /// Tiles the pilot may stand on, filled by the GetPilotPositions callback. While this is
        /// null, CheckValidity(TileInfo) accepts any tile and SetTileLocation skips its validity
        /// check.
        /// </summary>
        private TileInfo[] validTiles;
        private IGameItemController _gameItemController;
        private IAssetController _assetController;
        private IStatController _statController;
        /// <summary>
        /// Component of the spawned guard object. It is only assigned when the unit has a guard
        /// with an Id above 0, so most methods test it before use.
        /// </summary>
        private GuardInteractionHandler _guardInteractionHandler;
        private Unit _unit;
        private RectTransform _rectTransform;
        /// <summary>
        /// Handle of the tracked LeanTween, either the repeating placement call or the slide back
        /// to x 0. Null means nothing is tracked.
        /// </summary>
        private LTDescr _tween;
        private SignalBus _signalBus;
        private GuardObject.MultiGuardPrefabPool _guardFactory;
        private GuardObject _guardObject;
        /// <summary>
        /// True while the guard sits on a tile. It picks PlacedColor over AvailableColor and
        /// suppresses the placement animation.
        /// </summary>
        public bool IsPlaced;

        public FormationSidePanel Panel { get; set; }
        /// <summary>
        /// Tile that holds this unit's guard. SetTileLocation keeps that tile's CurrentUnit
        /// pointing back here and clears it when the unit leaves.
        /// </summary>
        public Tile GuardsLocationTile { get; private set; }
        public Tile InitialTile { get; set; }
        public bool IsDragging { get; private set; }
        public bool IsUnitNotEquipped => _unit.IsNotEquipped;
        /// <summary>
        /// Set when the unit's location changes, and cleared again when the unit returns to
        /// InitialTile.
        /// </summary>
        public bool PositionModified { get; set; }
        /// <summary>
        /// Unit speed from the calculated stats. It is reset to null at each Initialize and stays
        /// null until the stats callback delivers a non-null stats object.
        /// </summary>
        public float? Speed { get; private set; }
        public bool IsUnitFullyEquipped => _unit.IsFullyEquipped;
        [Inject]
        private ICustomDragEventManager Manager { get; set; }

        [Inject]
        public void Construct(
            IGameItemController gameItemController,
            Unit unit,
            IStatController statController,
            GuardObject.MultiGuardPrefabPool guardFactory,
            SignalBus signalBus,
            ICustomDragEventManager eventManager,
            ICoroutineController coroutineController,
            IAssetController assetController)
        {
            _assetController = assetController;
            _gameItemController = gameItemController;
            _unit = unit;
            _statController = statController;
            _guardFactory = guardFactory;
            _signalBus = signalBus;
            Manager = eventManager;
            _rectTransform = GetComponent<RectTransform>();

            // Initialize needs every service assigned above, so it runs last.
            Initialize();
        }

        private void OnEnable()
        {
            // Registering with the manager routes clicks and drags to this element only while it
            // is enabled; OnDisable undoes it.
            this.Manager?.Register(this);
        }

        private void OnDisable()
        {
            Manager?.Unregister(this);
            _markerCard?.gameObject?.SetActive(false);
        }

        private void OnDestroy()
        {
            // Cancelling by gameObject also stops the inner move tweens started by the placement
            // loop, which _tween does not track.
            LeanTween.cancel(gameObject);
            CancelTween();
            StopAllCoroutines();

            // Unity's overloaded bool test also treats an already destroyed handler as absent.
            if (!_guardInteractionHandler) return;

            if (_guardInteractionHandler.gameObject)
            {
                // A pooled guard goes back to the pool under its GuardId instead of being
                // destroyed, so the factory can reuse it.
                GuardObject guard = _guardInteractionHandler.GetComponent<GuardObject>();
                if (guard != null)
                {
                    _guardFactory.DeSpawn(guard.GuardId, guard);
                }
                else
                {
                    Destroy(_guardInteractionHandler.gameObject);
                }
            }
        }

        public void Initialize()
        {
            // A guard that is missing or has an Id of 0 counts as no guard. In that case only the
            // empty slot and Basic quality materials are shown.
            if (_unit.Guard != null && _unit.Guard.Value.Id > 0)
            {
                GSItem guardItem = _gameItemController.GetItem(_unit.Guard);
                _guardObject = _guardFactory.Spawn((int)guardItem.ItemID, GuardObject.Setup.Formation);
                GuardIcon.sprite = _assetController.GetItemIcon(guardItem.ItemID);
                GuardIcon.material = GuardIcon.material = IsPlaced ? PlacedColor : AvailableColor;

                GuardCorner.gameObject.SetActive(true);
                // Border and corner share one quality material taken from the guard's star rating.
                // A missing rating counts as 0 here, whereas the pilot below defaults to 1.
                GuardBorder.material = GuardCorner.material
                    = _assetController.GetQualityMaterial(ItemQualityConverter.ConvertStarRating(guardItem.StarRating.GetValueOrDefault()));

                _guardInteractionHandler = _guardObject.GetComponent<GuardInteractionHandler>();
                _guardInteractionHandler.PanelUnit = this;
                // The guard stays hidden until SetTileLocation places it on a tile.
                _guardInteractionHandler.gameObject.SetActive(false);
                GuardEmpty.gameObject.SetActive(false);
                GuardIcon.gameObject.SetActive(true);
            }
            else
            {
                GuardEmpty.gameObject.SetActive(true);
                GuardIcon.gameObject.SetActive(false);
                GuardBorder.material = _assetController.GetQualityMaterial(ItemQuality.Basic);

                GuardCorner.gameObject.SetActive(false);
                GuardCorner.material = _assetController.GetQualityMaterial(ItemQuality.Basic);
            }

            if (_unit.Pilot != null && _unit.Pilot.Value.Id > 0)
            {
                GSItem pilot = _gameItemController.GetItem(_unit.Pilot);
                PilotIcon.overrideSprite = _assetController.GetItemIcon(pilot.ItemID);
                PilotIcon.gameObject.SetActive(true);
                PilotEmpty.gameObject.SetActive(false);
                PilotBorder.material = _assetController.GetQualityMaterial(ItemQualityConverter.ConvertStarRating(pilot.StarRating.GetValueOrDefault(1)));
                
                // The request holds one entry with gridID 0. The callback's dictionary is keyed by
                // the pilot id as a string, so pilot 42 is read back under "42".
                List<PilotIdGridIdData> pilotIdGridIdData = new List<PilotIdGridIdData>();
                pilotIdGridIdData.Add(new PilotIdGridIdData() { gridID = 0, pilotID = _unit.Pilot.GetValueOrDefault().Id.Value });

                _gameItemController.GetPilotPositions(pilotIdGridIdData, infos =>
                {
                    validTiles = infos[_unit.Pilot.GetValueOrDefault().Id.Value.ToString()];
                    // Now that the valid tiles are known, the stored location is checked again,
                    // and the unit is unplaced if that tile is not allowed.
                    CheckValidity();
                }, true);
            }
            else
            {
                PilotIcon.gameObject.SetActive(false);
                PilotEmpty.gameObject.SetActive(true);
                PilotBorder.material = _assetController.GetQualityMaterial(ItemQuality.Basic);
            }

            Speed = null;

            // Stats are only calculated for fully equipped units, so others keep Speed null and
            // leave the Stats rows unpopulated.
            if (IsUnitFullyEquipped)
            {
                _statController.CalculateUnitsStats(new List<Unit>() { _unit }, (structure) =>
                {
                    LoadStats(structure[0].stats);
                }, true);
            }

            // The F2 format shows two decimals, so 3.5 becomes "3.50".
            UnitStarRating.text = _unit.StarRating.ToString("F2");

            if (Invalid)
            {
                // The warning marks a partly equipped unit: one that is neither fully equipped nor
                // entirely unequipped.
                Invalid.gameObject.SetActive(!IsUnitFullyEquipped && !IsUnitNotEquipped);
            }
        }

        private void LoadStats(GSItem.Stats obj)
        {
            _statController.PopulateStats(Stats, obj, false);
            // Speed only changes when stats arrived; a missing speed value becomes 0.
            if (obj != null) Speed = obj.speed.GetValueOrDefault();
        }

        private void CheckValidity()
        {
            // Returns early when the unit has no recorded location. Otherwise the first entry's
            // row and column must match a valid tile, or the unit is unplaced.
            var firstLocation = _unit.Locations?.FirstOrDefault().Value;
            if (firstLocation == null) return;

            if (!validTiles.Any(t => t.row == _unit.Locations.First().Value.Row &&
                                    t.col == _unit.Locations.First().Value.Column &&
                                    t.isValid.GetValueOrDefault()))
            {
                SetTileLocation(null);
            }
        }

        public bool CheckValidity(TileInfo tile)
        {
            // Before the pilot positions arrive, every tile is accepted.
            if (validTiles == null) return true;

            return validTiles.Any(t => t.row == tile.row && t.col == tile.col && t.isValid.GetValueOrDefault());
        }

        /// <summary>
        /// Copies the pilot sprite, border material and rating text once. Only Target is kept
        /// current afterwards, by SetTileLocation.
        /// </summary>
        public void SetMarkerCard(UnitMarkerCard markerCard)
        {
            _markerCard = markerCard;
            _markerCard.Pilot = PilotIcon.overrideSprite;
            _markerCard.Quality = PilotBorder.material;
            _markerCard.StarRating = UnitStarRating.text;
            _markerCard.Target = _guardObject?.transform;
        }

        private void ToastInvalidPilot(ItemData pilot)
        {
            string message = ScriptLocalization.Errors.invalidTileForUnit;
            // The ITEM_NAME placeholder in the localized error is replaced with the pilot's item
            // name before the toast signal fires.
            LocalizationManager.ApplyLocalizationParams(ref message, new Dictionary<string, object>()
                { { "ITEM_NAME", _gameItemController.GetItemName(pilot.Id) } }, true);
            _signalBus.Fire(new Toaster.Signal(message, true));
        }

        public void SetInitialTileLocation(Tile tile)
        {
            InitialTile = tile;
            SetTileLocation(tile);
        }

        /// <summary>
        /// Null unplaces the unit. Any other tile is checked against the valid tiles, swapped with
        /// its occupant if there is one, and then stored as the unit's location. Entirely
        /// unequipped units are ignored.
        /// </summary>
        public void SetTileLocation(Tile tile)
        {
            if (IsUnitNotEquipped) return;

            if (tile == null)
            {
                // The tile's back reference is cleared before the tile is forgotten, so the tile
                // does not keep naming this unit.
                if (GuardsLocationTile) GuardsLocationTile.CurrentUnit = null;
                GuardsLocationTile = null;

                if (_markerCard) _markerCard.Target = null;

                IsPlaced = false;
                // Marks a change only if there was a location to lose: one stored entry gives
                // true, while none or a null map gives false.
                PositionModified = _unit.Locations != null && _unit.Locations.Count > 0;
                // An empty map replaces the old one, so a later Set call has a dictionary to write
                // into.
                _unit.Locations = new Dictionary<int, Location>();
                if (_guardInteractionHandler) _guardInteractionHandler.gameObject.SetActive(false);
                GuardIcon.material = PilotIcon.material = IsPlaced ? PlacedColor : AvailableColor;
                return;
            }

            // For an invalid target, the unit is put back on its current tile and the pilot is
            // named in a toast; with no current tile, that call takes the null branch and unplaces
            // it. Re-dropping on the current tile changes nothing.
            if (validTiles != null && !validTiles.Any(t => t.col == tile.Info.col && t.row == tile.Info.row && t.isValid.GetValueOrDefault()))
            {
                if (GuardsLocationTile != tile)
                {
                    SetTileLocation(GuardsLocationTile);
                    ToastInvalidPilot(_unit.Pilot.Value);
                }
                return;
            }

            // An occupied tile starts a swap. Each unit must be valid on the other's tile;
            // otherwise both are put back on their own tiles and the toast names the pilot that
            // could not move.
            if (tile.CurrentUnit != null && tile != GuardsLocationTile)
            {
                FormationPanelUnit currentUnit = this;
                FormationPanelUnit replacingUnit = tile.CurrentUnit;

                Tile currentTile = GuardsLocationTile;
                Tile replacingTile = tile;

                if (replacingTile != null)
                {
                    if (!currentUnit.CheckValidity(replacingTile?.Info))
                    {
                        ToastInvalidPilot(currentUnit._unit.Pilot.Value);
                        currentUnit.SetTileLocation(currentTile);
                        replacingUnit.SetTileLocation(replacingTile);
                        return;
                    }
                }

                // A null current tile means this unit came from the panel, so the occupant is
                // simply unplaced by the swap below.
                if (currentTile != null)
                {
                    if (!replacingUnit.CheckValidity(currentTile?.Info))
                    {
                        ToastInvalidPilot(replacingUnit._unit.Pilot.Value);
                        currentUnit.SetTileLocation(currentTile);
                        replacingUnit.SetTileLocation(replacingTile);
                        return;
                    }
                }

                // Both units are cleared first so that neither tile still names the other unit.
                // Without this, the next placement would reach the occupied-tile branch again and
                // keep swapping.
                currentUnit.SetTileLocation(null);
                replacingUnit.SetTileLocation(null);

                currentUnit.SetTileLocation(replacingTile);
                replacingUnit.SetTileLocation(currentTile);

                return;
            }

            // Re-placing on the same tile neither rewrites the location nor marks it modified.
            bool isCurrent = GuardsLocationTile == tile;

            if (GuardsLocationTile)
                GuardsLocationTile.CurrentUnit = null;

            GuardsLocationTile = tile;
            GuardsLocationTile.CurrentUnit = this;
            
            if (_markerCard) _markerCard.Target = _guardObject.transform;

            if (!isCurrent)
            {
                // The location is stored under key 0, which CheckValidity later reads back as the
                // first entry.
                _unit.Locations.Set(0, Tile.GetLocation(GuardsLocationTile));
                _unit.Locations = _unit.Locations;
                PositionModified = true;
            }

            // Coming back to the starting tile counts as unchanged, even after moves in between.
            if (InitialTile == tile)
            {
                PositionModified = false;
            }

                    // Shows the guard and moves it to the tile's position and rotation.
                    _guardInteractionHandler.gameObject.SetActive(true);
            _guardInteractionHandler.SetPositionAndRotation(GuardsLocationTile);
            IsPlaced = true;
            GuardIcon.material = PilotIcon.material = IsPlaced ? PlacedColor : AvailableColor;
        }

        public void OnClicked()
        {
            Selected();
        }

        public void OnBeginDrag(Vector3 hitPosition)
        {
            // Only fully equipped units with a spawned guard can be dragged.
            if (IsUnitNotEquipped || !IsUnitFullyEquipped) return;

            if (!_guardInteractionHandler) return;
            // The coroutine starts before IsDragging is set because it exits at once when a drag
            // is already under way; it then holds SelectedColor until OnEndDrag.
            StartCoroutine(DragDisplayHighlight());
            IsDragging = true;
            IsPlaced = false;
            hitPosition.y = 0.001f; //sets y position so drag starts a little above the board

            _guardInteractionHandler.transform.position = hitPosition; //puts graphic at correct position when starting drag

                    _guardInteractionHandler.gameObject.SetActive(true);
            // The grid highlights the valid tiles, with no hovered tile yet and the current tile
            // passed as the origin.
            Panel?.CurrentGrid?.Dragging(validTiles, null, GuardsLocationTile);
        }

        public void OnDrag(Vector3 hitPosition, Tile tile = null, bool graphic = false)
        {
            if (IsUnitNotEquipped || !IsUnitFullyEquipped) return;

            //if dragging from the grid to here, set the graphic to some arbitrarily high location
            if (graphic)
                _guardInteractionHandler.transform.position = Vector3.one * 100000;
            else
            {
                hitPosition.y = 0.001f;
                _guardInteractionHandler.transform.position = hitPosition;
            }

            Panel?.CurrentGrid?.Dragging(validTiles, tile, GuardsLocationTile);
        }

        public void OnEndDrag(Tile tile = null, FormationPanelUnit unit = null, GuardInteractionHandler guard = null)
        {
            // Highlights are hidden and IsDragging is cleared before the equipment checks, so the
            // highlight coroutine ends even on an early return.
            Panel?.CurrentGrid?.HideInvalidPositions();
            IsDragging = false;

            if (IsUnitNotEquipped || !IsUnitFullyEquipped) return;

            if (!_guardInteractionHandler) return;

            // Priority is: a tile drop places the unit there; a drop on another guard targets that
            // guard's tile, which swaps through SetTileLocation; any other drop unplaces the unit.
            if (tile)
            {
                SetTileLocation(tile);
            }
            else if (guard)
            {
                SetTileLocation(guard.PanelUnit.GuardsLocationTile);
            }
            else if (unit)
            {
                SetTileLocation(null);
            }
            else
            {
                SetTileLocation(null);
            }

            if (_tween != null) StopPlacementAnimation();
        }

        public void ShowList(float delay)
        {
            // The list view shows the background after the delay and stops the nudge animation.
            StartCoroutine(SetTiled(false, delay));
            StopPlacementAnimation();
        }

        public void ShowTiled(float delay)
        {
            // The tiled view hides the background after the delay and may start the nudge for an
            // unplaced unit.
            StartCoroutine(SetTiled(true, delay));
            CheckPlayPlacementAnimation();
        }

        private IEnumerator SetTiled(bool tiled, float delay)
        {
            yield return new WaitForSeconds(delay);
            Background.gameObject.SetActive(!tiled);
        }

        public void Selected()
        {
            // Units that are not fully equipped open the equipment view for this unit instead of
            // being selected.
            if (IsUnitNotEquipped || !IsUnitFullyEquipped)
            {
                _signalBus.Fire(new ChangeViewSignal(States.Equipment, _unit));
                return;
            }

            Panel?.SelectUnit(this);
            // Flashes the unit's tile for one second; unplaced units get no flash.
            StartCoroutine(ShortHighlight(GuardsLocationTile, 1));
        }

        private IEnumerator ShortHighlight(Tile tile, float time)
        {
            if (!tile) yield break;

            tile.ChangeState(Tile.State.Valid | Tile.State.Highlight, false);

            PilotIcon.material = GuardIcon.material = SelectedColor;
            tile.ShowSelectedSprite = true;

            // Counts the time down by frame duration, so one second at 60 fps lasts about 60
            // frames.
            while (time > 0)
            {
                time -= Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            tile.ChangeState(Tile.State.Valid, false);
            tile.ShowSelectedSprite = false;

            // The colour is restored from IsPlaced as it stands when the flash ends.
            PilotIcon.material = GuardIcon.material = IsPlaced ? PlacedColor : AvailableColor;
        }

        private IEnumerator DragDisplayHighlight()
        {
            if (IsDragging) yield break;
            IsDragging = true;

            PilotIcon.material = GuardIcon.material = SelectedColor;
            while (IsDragging)
            {
                yield return new WaitForEndOfFrame();
            }

            PilotIcon.material = GuardIcon.material = IsPlaced ? PlacedColor : AvailableColor;
        }

        public void CheckPlayPlacementAnimation()
        {
            // Only unplaced, fully equipped units animate, and a running tween is never started
            // twice. The `this` test skips a destroyed component.
            if (IsPlaced == false && IsUnitFullyEquipped)
            {
                if (this && _tween == null)
                {
                    PlayPlacementAnimation();
                }
            }
            else if (_tween != null) StopPlacementAnimation();
        }

        private void PlayPlacementAnimation()
        {
            // Every 1.5 seconds the entry slides to local x 50 and back in 0.4-second legs,
            // ping-ponged twice. The delayed call repeats forever (-1), and _tween holds only that
            // call.
            _tween = LeanTween
                .delayedCall(1.5f, () =>
                {
                    LeanTween.moveLocalX(
                            gameObject,
                            50,
                            0.4f)
                        .setEase(LeanTweenType.easeInQuad).setLoopPingPong().setRepeat(2);
                })
                .setRepeat(-1);
        }

        private void StopPlacementAnimation()
        {
            CancelTween();
            if (gameObject == null) return;
            // After cancelling the loop, the entry slides back to x 0 over 0.25 seconds. That
            // slide is tracked in _tween, so completing it clears the handle and
            // CheckPlayPlacementAnimation can start the loop again.
            _tween = LeanTween.moveLocalX(gameObject, 0, 0.25f).setOnUpdate((float value) =>
                {
                    if (gameObject == null)
                    {
                        CancelTween();
                    }
                }
            ).setOnComplete(() => CancelTween());
        }

        private void CancelTween()
        {
            if (_tween != null)
            {
                // Cancelling by uniqueId stops only the tracked tween and leaves other tweens on
                // the object running.
                LeanTween.cancel(_tween.uniqueId);
                _tween = null;
            }
        }

        public void ShowDetailedItem()
        {
            // Incomplete units go to the equipment view; complete ones open the details popup for
            // this unit.
            if (IsUnitNotEquipped || !IsUnitFullyEquipped)
            {
                _signalBus.Fire(new ChangeViewSignal(States.Equipment, _unit));
                return;
            }

            _signalBus.Fire(new UnitDetailsPopup.Signal(null, _unit));
        }

        Transform ICustomDragEventElement.transform => transform;

        /// <summary>
        /// Zenject factory that builds a panel unit for a given Unit, which Construct then
        /// receives.
        /// </summary>
        public class Factory : PlaceholderFactory<CaldaNex.Data.Squads.Unit, FormationPanelUnit>
        { }
    }
}
