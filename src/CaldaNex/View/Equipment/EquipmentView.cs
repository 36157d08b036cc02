/*
 * Runs the squad equipment screen: a swipeable carousel of the current squad's units, each showing
 * its pilot, guard and four gear slots as pooled item cards, plus an inventory panel for picking
 * items. OnLoad subscribes to item and category signals, sets up the drag control, loads the
 * hangar scene additively, then warms the stat and pilot-position caches before it fills the
 * panels; OnDispose undoes the subscriptions and submits the squad if it changed. Equips and
 * unequips go through the equipment controller, set the squad controller's IsSquadModified flag
 * and end in HandleChangeEquipmentOnUnit, which refreshes the hangar, portraits, middle panel and
 * cards. A modified squad is submitted on dispose, when the inventory closes, before a squad
 * change and by a timed coroutine. Units whose gear or pilot changed are collected so their stats
 * and positions can be fetched again when the inventory closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Components;
using CaldaNex.Data.Common;
using CaldaNex.Data.Events;
using CaldaNex.Data.FTUE;
using BuildSceneIndex = CaldaNex.ScenesGlobals;
using CaldaNex.Data.Equipment;
using CaldaNex.Data.Squads;
using CaldaNex.Data.UI;
using CaldaNex.Hangar;
using CaldaNex.Interfaces;
using CaldaNex.UI.Dialog;
using CaldaNex.UI.Popup;
using CaldaNex.View.Common.Pilot;
using CaldaNex.View.Formation;
using I2.Loc;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Zenject;

namespace CaldaNex.View.Equipment
{
    /// <summary>
    /// Sub-panels get this view in Construct and call back into its public members. The selected
    /// unit index lives on the equipment controller, not on this view.
    /// </summary>
    public class EquipmentView : BaseView
    {
        /// <summary>
        /// Set up from the Drag fields in InitializeDragControl, then deactivated while the
        /// inventory panel is open or a tutorial runs, until something reactivates it.
        /// </summary>
        [SerializeField]
        [TabGroup("Drag")]
        private DragControl _dragControl;

        [SerializeField]
        [TabGroup("Drag")]
        private bool _invertDragHorizontal = true;

        [SerializeField]
        [TabGroup("Drag")]
        private bool _invertIndexHorizontal = false;

        [SerializeField]
        [TabGroup("Drag")]
        private float _snapSpeed = 0.4f;

        [SerializeField]
        [TabGroup("Drag")]
        private float _dragStartThreshold = 10f;

        /// <summary>
        /// Also divides drag offsets in OnHorizontalPositionRelativeToIndexChanged: with 0.5 on a
        /// 1080-pixel-wide screen, a 270-pixel drag gives 270 / (0.5 * 1080) = 0.5.
        /// </summary>
        [SerializeField]
        [TabGroup("Drag")]
        private float _elementWidthToScreenWidthPercentage = 0.5f;

        [SerializeField]
        [TabGroup("Drag")]
        private float _dragCoefficient = 1f;

        [SerializeField]
        [TabGroup("Drag")]
        private float _clampCoefficient = 1.5f;

        [SerializeField]
        [TabGroup("References")]
        private InventoryPanel _inventoryPanel;

        [SerializeField]
        [TabGroup("References")]
        private PilotVisualController _pilotVisualController;

        [SerializeField]
        [TabGroup("References")]
        private MiddleButtonsPanel _middleButtonsPanel;

        [SerializeField]
        [TabGroup("References")]
        private StatsPanel _statsPanel;

        [SerializeField]
        [TabGroup("References")]
        private SignatureUnitPanel _signatureUnitPanel;

        [SerializeField]
        [TabGroup("References")]
        private StarPanel _starPanel;

        [SerializeField]
        [TabGroup("References")]
        private FormationPositionsPanel _formationPositionsPanel;

        [SerializeField]
        [TabGroup("References")]
        private GameObject _unequipAllButtonDisabledGameObject;

        /// <summary>
        /// Icons are matched by position to the guard's special attack ids; icons past the last id
        /// are hidden.
        /// </summary>
        [SerializeField]
        [TabGroup("References")]
        private List<FusionStrikeIcon> _fusionStrikeIcons;

        [SerializeField]
        [TabGroup("References")]
        private Conversation _conversation;

        /// <summary>
        /// Shown whenever the current unit is not fully equipped.
        /// </summary>
        [SerializeField]
        [TabGroup("References")]
        private GameObject _disclaimerPanelGameObject;

        /// <summary>
        /// The six holders are the parents of the cards spawned for each slot in PopulateItemCards.
        /// </summary>
        [SerializeField]
        [TabGroup("Equipment")]
        private RectTransform _pilotHolder;

        [SerializeField]
        [TabGroup("Equipment")]
        private RectTransform _guardHolder;

        [SerializeField]
        [TabGroup("Equipment")]
        private RectTransform _weaponHolder;

        [SerializeField]
        [TabGroup("Equipment")]
        private RectTransform _armorHolder;

        [SerializeField]
        [TabGroup("Equipment")]
        private RectTransform _coreHolder;

        [SerializeField]
        [TabGroup("Equipment")]
        private RectTransform _sensorHolder;
        
        /// <summary>
        /// Both finger hints are hidden at load when a tutorial is running; the null checks let
        /// either be left unassigned.
        /// </summary>
        [SerializeField]
        [TabGroup("Tutorial")]
        private RectTransform _fingerDragNextUnitTutorial;

        [SerializeField]
        [TabGroup("Tutorial")]
        private RectTransform _fingerDragUnitEquipTutorial;

        /// <summary>
        /// Cards come from _itemCardPool and must go back through ClearItemCards before the list is
        /// refilled.
        /// </summary>
        private readonly List<ItemCard> _itemCards = new List<ItemCard>();

        /// <summary>
        /// Seconds between timed submits; Construct raises any smaller value to
        /// MinimumSubmitTemplateSquadInterval.
        /// </summary>
        [SerializeField]
        [TabGroup("Parameters")]
        private float _submitTemplateSquadInterval = 10f;

        private IEquipmentController _equipmentController;
        private ISquadController _squadController;
        private IStatController _statController;
        private IGameItemController _gameItemController;
        private ICoroutineController _coroutineController;
        private IFTUEController _ftueController;
        private ItemCard.Pool _itemCardPool;
        private IAssetController _assetController;
        private SignalBus _signalBus;
        /// <summary>
        /// Units that became fully equipped after an equip; read and emptied by
        /// HandleCacheUnitStatsAndPilotPositions.
        /// </summary>
        private List<Unit> _unitsWithChangedItems;
        /// <summary>
        /// Units of the current selection whose pilot slot changed; emptied together with
        /// _unitsWithChangedItems.
        /// </summary>
        private List<Unit> _unitsWithChangedPilots;
        /// <summary>
        /// True from OnLoad to OnDispose; the timed submit loop stops once it turns false.
        /// </summary>
        private bool _isActive;
        /// <summary>
        /// Null until the hangar scene load callback finds the controller, hence the
        /// null-conditional calls.
        /// </summary>
        private HangarController _hangarController;
        /// <summary>
        /// Set once SetConversation has shown a conversation; later calls hide it instead. Reset
        /// before each full card refresh.
        /// </summary>
        private bool _hasShownConversation;

        private const float MinimumSubmitTemplateSquadInterval = 10f;

        public Squad CurrentSquad
        {
            get
            {
                return _squadController.CurrentSquad;
            }
        }

        public Unit CurrentUnit
        {
            get
            {
                // Read on every access, so it follows the index after a swipe or a squad change.
                return _squadController.CurrentSquad.Units[CurrentUnitIndex];
            }
        }

        /// <summary>
        /// The current unit's item in CurrentItemCategory, or null after an index change or when
        /// that item is removed.
        /// </summary>
        public ItemData? CurrentItemData { get; private set; }
        public ItemCategory CurrentItemCategory { get; set; }

        public int CurrentUnitIndex
        {
            get
            {
                return _equipmentController.CurrentUnitIndex;
            }
            private set
            {
                _equipmentController.CurrentUnitIndex = value;
            }
        }

        /// <summary>
        /// While true the timed submit is skipped; closing the panel does its own submit.
        /// </summary>
        public bool IsInventoryPanelVisible { get; private set; }

        /// <summary>
        /// Zenject calls this before OnLoad, so every sub-panel has its back reference before any
        /// populate call reaches it.
        /// </summary>
        [Inject]
        public void Construct(IEquipmentController equipmentController, ISquadController squadController, IStatController statController, IGameItemController gameItemController
            , ICoroutineController coroutineController, IAssetController assetController, SignalBus signalBus, IFTUEController ftueController, ItemCard.Pool itemCardPool)
        {
            _ftueController = ftueController;
            _signalBus = signalBus;
            _equipmentController = equipmentController;
            _squadController = squadController;
            _statController = statController;
            _gameItemController = gameItemController;
            _coroutineController = coroutineController;
            _assetController = assetController;
            _itemCardPool = itemCardPool;

            _middleButtonsPanel.Initialize(this);
            _statsPanel.Initialize(this);
            _signatureUnitPanel.Initialize(this);
            _starPanel.Initialize(this);
            _formationPositionsPanel.Initialize(this);
            _inventoryPanel.Initialize(this);
            SetMinimumSubmitTemplateSquadInterval();
        }

        /// <summary>
        /// The squad is shown only after two chained requests finish, stats and then pilot
        /// positions; everything that doesn't need them runs first.
        /// </summary>
        protected override void OnLoad(params object[] parameters)
        {
            // During a tutorial the finger hints start hidden and the second unit is given gear
            // from the unequipped items.
            if (_ftueController.TutorialIsInProgress)
            {
                if (_fingerDragNextUnitTutorial)
                {
                    _fingerDragNextUnitTutorial.gameObject.SetActive(false);
                }
                if (_fingerDragUnitEquipTutorial)
                {
                    _fingerDragUnitEquipTutorial.gameObject.SetActive(false);
                }
                PopulateSecondUnit();
            }
            _isActive = true;
            _requestsFinished = false;
            _signalBus.Subscribe<ItemData.ChangeSignal>(OnItemChanged);
            _signalBus.Subscribe<ItemCategoryChangeSignal>(OnItemCategoryChanged);
            _squadController.OnSquadChanged += SquadController_OnSquadChanged;

            // Reset before InitializeDragControl, which reads it as the StartingIndex.
            CurrentUnitIndex = 0;
            InitializeDragControl();
            _unitsWithChangedItems = new List<Unit>();
            _unitsWithChangedPilots = new List<Unit>();
            SetUnequipAllButtonState();

            // Coroutine: the index circle signals are fired a frame later.
            _coroutineController.RunCoroutine(SetupIndexCircles());

            _pilotVisualController.Initialize(CurrentSquad.Units, CurrentUnitIndex);
            // The controller is looked up under the first root object of the hangar scene. The
            // Equipment_Loaded tutorial hook fires only after the hangar is initialized.
            CheckLoadHangarScene(() =>
            {
                var scene = SceneManager.GetSceneByBuildIndex((int)BuildSceneIndex.Hangar);
                _hangarController = scene.GetRootGameObjects()[0].GetComponentInChildren(typeof(HangarController)) as HangarController;
                _hangarController?.Initialize(CurrentSquad.Units, CurrentUnitIndex);
                _signalBus.Fire(new TutorialSignal(TutorialHooks.Equipment_Loaded));
            });

            // Panels and cards are built only after both caches are warm, so the pilot position
            // lookup in PopulateItemCards can be answered at once.
            RequestAndCacheUnitStats(CurrentSquad.Units, () =>
            {
                RequestAndCachePilotPositions(CurrentSquad.Units, () =>
                {
                    SetConversation();
                    _middleButtonsPanel.PopulateMiddlePanel();
                    _middleButtonsPanel.Show();
                    _hasShownConversation = false;
                    PopulateItemCards();
                    _requestsFinished = true;
                });
            });
            // Runs until _isActive goes false in OnDispose.
            _coroutineController.RunCoroutine(ScheduledSubmitCurrentTemplateSquad());
        }

        /// <summary>
        /// For the unit at index 1, fills each empty slot with the first unequipped item of that
        /// category. A pilot must also be unlocked and have no equipment id. Any guard is then
        /// unequipped and cleared.
        /// </summary>
        private void PopulateSecondUnit()
        {
            var unit = _squadController.CurrentSquad.Units[1];
            if (!unit.Weapon.HasValue) unit.SetItemByCategory(ItemCategory.Weapon, _equipmentController.GetUnequippedItemsByCategory(ItemCategory.Weapon).FirstOrDefault());
            if (!unit.Armor.HasValue) unit.SetItemByCategory(ItemCategory.Armour, _equipmentController.GetUnequippedItemsByCategory(ItemCategory.Armour).FirstOrDefault());
            if (!unit.Core.HasValue) unit.SetItemByCategory(ItemCategory.Core, _equipmentController.GetUnequippedItemsByCategory(ItemCategory.Core).FirstOrDefault());
            if (!unit.Pilot.HasValue) unit.SetItemByCategory(ItemCategory.Pilot, _equipmentController.GetUnequippedItemsByCategory(ItemCategory.Pilot)
                .FirstOrDefault(x => x.Unlocked == true && string.IsNullOrWhiteSpace(x.EquipmentId)));
            if (!unit.Sensor.HasValue) unit.SetItemByCategory(ItemCategory.Sensor, _equipmentController.GetUnequippedItemsByCategory(ItemCategory.Sensor).FirstOrDefault());

            // unequip guard
            if (unit.Guard != null)
            {
                _equipmentController.UnequipItemFromUnit(unit.Guard.Value, unit);
                unit.Guard = null;
            }
        }

        /// <summary>
        /// If unsaved changes exist, the fusion button and a loading blocker stay on until the
        /// submit callback runs; the rest of the teardown doesn't wait for it.
        /// </summary>
        protected override void OnDispose()
        {
            _pilotVisualController.Dispose();
            _isActive = false;
            if (_squadController.IsSquadModified)
            {
                FusionButton.SetBlock(true);
                _signalBus.Fire(new Blocker.Signal(Blocker.Source.GameSparks, Blocker.Status.Loading, GetType().Name, false, true));
                _squadController.SubmitTemplateSquad(CurrentSquad, (value) =>
                {
                    FusionButton.SetBlock(false);
                    _signalBus.Fire(new Blocker.Signal(Blocker.Source.GameSparks, Blocker.Status.Complete, GetType().Name, false, true));
                });
            }
            _statsPanel.Dispose();
            // Cached unit stats are dropped here, so the next OnLoad requests them again.
            _statController.ClearUnitsStatsCache();
            _inventoryPanel.Dispose();
            ClearItemCards();
            _signalBus.Unsubscribe<ItemData.ChangeSignal>(OnItemChanged);
            _signalBus.Unsubscribe<ItemCategoryChangeSignal>(OnItemCategoryChanged);
            _squadController.OnSquadChanged -= SquadController_OnSquadChanged;
        }

        /// <summary>
        /// During a tutorial with dragging turned off, arrow navigation does nothing.
        /// CheckJumpToNextIndex below follows the same rule.
        /// </summary>
        public void CheckJumpToPreviousIndex()
        {
            if (_ftueController.TutorialIsInProgress && !_dragControl.enabled)
            {
                return;
            }
            _dragControl.JumpToPreviousIndex();
        }

        public void CheckJumpToNextIndex()
        {
            if (_ftueController.TutorialIsInProgress && !_dragControl.enabled)
            {
                return;
            }
            _dragControl.JumpToNextIndex();
        }

        /// <summary>
        /// Empty hooks; OnItemCategoryChanged still calls HideUnitDetailsPanel.
        /// </summary>
        public void ShowUnitDetailsPanel()
        {
        }

        public void HideUnitDetailsPanel()
        {
        }

        /// <summary>
        /// Dragging is turned off while the inventory is open, so swipes can't change the unit
        /// mid-selection.
        /// </summary>
        public void ShowInventoryPanel()
        {
            IsInventoryPanelVisible = true;
            _inventoryPanel.Show();
            _dragControl.Deactivate();
        }

        /// <summary>
        /// Closing the inventory turns dragging back on, recalculates stats for a fully equipped
        /// unit and resets the carousel offset. The caches for changed units are then refreshed,
        /// after a submit if the squad was modified.
        /// </summary>
        public void HideInventoryPanel()
        {
            IsInventoryPanelVisible = false;
            _inventoryPanel.Hide();
            _dragControl.Activate();

            if (CurrentUnit != null &&
                CurrentUnit.IsFullyEquipped)
            {
                _statController.CalculateUnitsStats(new List<Unit> () { CurrentUnit }, _statsPanel.OnStatsCalculated, true);
            }
            // A relative position of 0 gives actual = 0, so the visuals move back to their resting
            // place.
            OnHorizontalPositionRelativeToIndexChanged(0);
            if (_squadController.IsSquadModified)
            {
                _squadController.SubmitTemplateSquad(_squadController.CurrentSquad, result =>
                {
                    HandleCacheUnitStatsAndPilotPositions();
                });
            }
            else
            {
                HandleCacheUnitStatsAndPilotPositions();
            }
        }

        /// <summary>
        /// Applies a new unit index: moves visuals, stores the index, fires the circle signal,
        /// reloads the inventory for the same category and clears the selection. Cards and
        /// conversation are rebuilt unless locked; HandleIndexChangeFinished can do that later.
        /// </summary>
        public void OnIndexChanged(int index)
        {
            _pilotVisualController.AssignPositionedPilotVisuals(index);
            // Skipped until the hangar scene has loaded; its Initialize then uses the current index.
            _hangarController?.AssignPositionedHangarCells(index);
            CurrentUnitIndex = index;
            _middleButtonsPanel.PopulateMiddlePanel();
            if (!_isCircleIndexChangedSignalFiringLocked)
            {
                _signalBus.Fire(new CircleIndexChangeSignal(index));
            }
            _inventoryPanel.LoadInventoryForCategory(CurrentItemCategory);
            CurrentItemData = null;
            if (!_isPopulateItemCardsLocked)
            {
                PopulateItemCards();
                SetConversation();
            }

            SetUnequipAllButtonState();
            // Shows the new unit's item in the category that stays selected, which may be none.
            _inventoryPanel.PopulateActiveItemInCurrentItemContent(CurrentUnit.GetItemByCategory(CurrentItemCategory));
        }

        /// <summary>
        /// Converts a pixel drag offset into carousel units and moves pilot visuals and hangar by
        /// it. Dragging past either end is damped to a third: at index 0, -270 pixels on a
        /// 1080-wide screen with 0.5 gives -0.5, and visuals move -0.165.
        /// </summary>
        public void OnHorizontalPositionRelativeToIndexChanged(float relativePosition)
        {
            float actual = (relativePosition / (_elementWidthToScreenWidthPercentage * Screen.width));
            if((CurrentUnitIndex == 0 && relativePosition < 0) || (CurrentUnitIndex == _squadController.CurrentSquad.Units.Count - 1 && relativePosition > 0))
            {
                _pilotVisualController?.Move(actual * 0.33f);
                _hangarController?.Move(actual * 0.33f);
                return;
            }
            _pilotVisualController?.Move(actual);
            _hangarController?.Move(actual);


        }

        /// <summary>
        /// During a tutorial this turns dragging on again after InitializeDragControl turned it
        /// off.
        /// </summary>
        public void CheckEnableDragControlTutorial()
        {
            if (_ftueController.TutorialIsInProgress)
            {
                _dragControl.Activate();
            }
        }

        /// <summary>
        /// Removes the selected item from the current unit; an empty selection or one with no Id is
        /// ignored.
        /// </summary>
        public void RemoveCurrentItem()
        {
            if (!HasItem(CurrentItemData))
            {
                return;
            }
            if (!CurrentItemData.HasValue)
            {
                return;
            }
            UnequipItemFromCurrentUnit(CurrentItemData.Value);
        }

        public void RemoveItemFromCurrentUnit(ItemData itemData)
        {
            if (!HasItem(itemData))
            {
                return;
            }
            UnequipItemFromCurrentUnit(itemData);
        }

        /// <summary>
        /// Finds the unit holding the item by EquipmentId across all slots of all units and
        /// unequips it there. Items without an equipment id never match; with several matches the
        /// last unit in list order wins; with none, nothing happens.
        /// </summary>
        public void RemoveItemFromTheUnitEquippedOn(ItemData itemData)
        {
            if (!HasItem(itemData))
            {
                return;
            }

            Unit theUnitToRemove = null;
            foreach (var unit in _squadController.CurrentSquad.Units)
            {
                foreach (ItemData? equippedItem in unit.GetItemDataEnumerator())
                {
                    if (equippedItem.HasValue == false)
                        continue;

                    if (string.IsNullOrEmpty(equippedItem.Value.EquipmentId))
                        continue;

                    if (equippedItem.Value.EquipmentId == itemData.EquipmentId)
                    {
                        theUnitToRemove = unit;
                    }
                }
            }

            if (theUnitToRemove != null)
                UnequipItemFromUnit(itemData, theUnitToRemove);
        }

        /// <summary>
        /// No-op if the unit has nothing equipped. With force, strips at once and fires a Pilot
        /// category signal, which opens the inventory on pilots through OnItemCategoryChanged;
        /// otherwise asks for confirmation first.
        /// </summary>
        public void UnequipAllItemsFromCurrentUnit(bool force = false)
        {
            if (CurrentUnit.IsNotEquipped)
            {
                return;
            }
            if (force)
            {
                // With no arguments, C# picks the private parameterless overload over this one
                // with force defaulted, so this doesn't recurse.
                UnequipAllItemsFromCurrentUnit();
                _signalBus.Fire(new ItemCategoryChangeSignal(ItemCategory.Pilot));
            }
            else
            {
                // As a method group only the private parameterless overload fits Action, so Reset
                // strips the unit without firing the category signal.
                ShowUnequipAllItemsFromUnitConfirmation(UnequipAllItemsFromCurrentUnit
                , () => { }
                , CurrentUnit);
            }
        }

        /// <summary>
        /// Rebuilds the detail view for the current unit: old cards back to the pool, one card per
        /// filled slot, amounts hidden, stats, stars and disclaimer refreshed. A slot counts as
        /// filled only when HasItem accepts it.
        /// </summary>
        public void PopulateItemCards()
        {
            ClearItemCards();
            _conversation.Hide();
            if (HasItem(CurrentUnit.Pilot))
            {
                // One request for just this pilot; gridID -1 is sent the same way as in
                // RequestAndCachePilotPositions.
                var pilotIDs = new List<PilotIdGridIdData>();
                var pilotIDDict = new PilotIdGridIdData()
                {
                    pilotID = CurrentUnit.Pilot.Value.Id.Value,
                    gridID = -1,
                };
                pilotIDs.Add(pilotIDDict);
                _gameItemController.GetPilotPositions(pilotIDs, result =>
                {
                    // Results are keyed by the pilot id as a string. With the cache the reply comes
                    // back at once, so CurrentUnit is still the unit that asked.
                    _formationPositionsPanel.SetPilotPositions(result[CurrentUnit.Pilot.Value.Id.Value.ToString()]);
                }, true);
                _itemCards.Add(_itemCardPool.Spawn(new ItemCard.CreationParams(CurrentUnit.Pilot, _pilotHolder, true, ItemCard.CreationParams.ContextType.UnitDetailsPanel, null, false, false, true, false, this, 0, null)));
            }
            if (HasItem(CurrentUnit.Guard))
            {
                var itemCard = _itemCardPool.Spawn(new ItemCard.CreationParams(CurrentUnit.Guard, _guardHolder, true, ItemCard.CreationParams.ContextType.UnitDetailsPanel, null, false, false, true, false, this, 0, null));
                _itemCards.Add(itemCard);
            }
            // Fusion strikes and the signature tick depend on the guard, so they refresh right
            // after its card.
            PopulateFusionStrikesPanel();
            _signatureUnitPanel.PopulateSignatureUnitTick();

            if (HasItem(CurrentUnit.Weapon))
            {
                _itemCards.Add(_itemCardPool.Spawn(new ItemCard.CreationParams(CurrentUnit.Weapon, _weaponHolder, true, ItemCard.CreationParams.ContextType.UnitDetailsPanel, null, false, false, true, false, this, 0, null)));
            }
            if (HasItem(CurrentUnit.Armor))
            {
                _itemCards.Add(_itemCardPool.Spawn(new ItemCard.CreationParams(CurrentUnit.Armor, _armorHolder, true, ItemCard.CreationParams.ContextType.UnitDetailsPanel, null, false, false, true, false, this, 0, null)));
            }
            if (HasItem(CurrentUnit.Core))
            {
                _itemCards.Add(_itemCardPool.Spawn(new ItemCard.CreationParams(CurrentUnit.Core, _coreHolder, true, ItemCard.CreationParams.ContextType.UnitDetailsPanel, null, false, false, true, false, this, 0, null)));
            }
            if (HasItem(CurrentUnit.Sensor))
            {
                _itemCards.Add(_itemCardPool.Spawn(new ItemCard.CreationParams(CurrentUnit.Sensor, _sensorHolder, true, ItemCard.CreationParams.ContextType.UnitDetailsPanel, null, false, false, true, false, this, 0, null)));
            }

            _itemCards?.ForEach(x => x.ToggleAmount(false));
            // Old stats are cleared first; only a fully equipped unit gets real stats, others get
            // the empty placeholder.
            _statsPanel.ClearStats();
            if (CurrentUnit != null && CurrentUnit.IsFullyEquipped)
            {
                _statController.CalculateUnitsStats(new List<Unit>() { CurrentUnit }, _statsPanel.OnStatsCalculated, true);
            }
            else
            {
                _statsPanel.PopulateEmptyStats();
            }

            _starPanel.PopulateStarRatingPanel();
            PopulateDisclaimers();
        }

        private void PopulateDisclaimers()
        {
            _disclaimerPanelGameObject.SetActive(!CurrentUnit.IsFullyEquipped);
        }

        /// <summary>
        /// Cards go back to the pool before the list is emptied, so the next call doesn't despawn
        /// them again.
        /// </summary>
        private void ClearItemCards()
        {
            _itemCards.ForEach(x =>_itemCardPool.Despawn(x));
            _itemCards.Clear();
        }

        /// <summary>
        /// The first call after a reset, with both a guard and a pilot equipped, shows a
        /// conversation built from their item data and sets the flag; later calls hide it. Before
        /// that, a unit missing either slot changes nothing here.
        /// </summary>
        public void SetConversation()
        {
            if (!_hasShownConversation)
            {
                if(HasItem(CurrentUnit.Guard) && HasItem(CurrentUnit.Pilot))
                {
                    var labelText = _gameItemController.GetItem(CurrentUnit.Pilot);
                    var faceText = _gameItemController.GetItem(CurrentUnit.Guard);
                    _conversation?.Set(labelText, faceText);
                    _hasShownConversation = true;
                    return;
                }
            }
            else
            {
                _conversation?.Hide();
            }
        }

        /// <summary>
        /// With three icons and two special attack ids, icons 0 and 1 show (1 &gt;= i) and icon 2
        /// hides. No guard or no id array hides them all.
        /// </summary>
        private void PopulateFusionStrikesPanel()
        {
            if (!CurrentUnit.Guard.HasValue)
            {
                _fusionStrikeIcons.ForEach(x => x.Hide());
                return;
            }

            var item = _gameItemController.GetItem(CurrentUnit.Guard);
            if (item.CustomAttributes?.SpecialAttackIDs != null)
            {
                for (int i = 0; i < _fusionStrikeIcons.Count; i++)
                {
                    var fusionStrikeIcon = _fusionStrikeIcons[i];
                    if (item.CustomAttributes.SpecialAttackIDs.Length - 1 >= i)
                    {
                        fusionStrikeIcon.Show();
                        fusionStrikeIcon.Initialize(item.CustomAttributes.SpecialAttackIDs[i]);
                    }
                    else
                    {
                        fusionStrikeIcon.Hide();
                    }
                }
            }
            else
            {
                _fusionStrikeIcons.ForEach(x => x.Hide());
            }
        }

        /// <summary>
        /// Strips all six slots one by one through UnequipItemFromUnit, so each removal runs the
        /// full per-item refresh before the final rebuild.
        /// </summary>
        private void UnequipAllItemsFromCurrentUnit()
        {
            if (CurrentUnit.Pilot.HasValue)
            {
                UnequipItemFromUnit(CurrentUnit.Pilot.Value, CurrentUnit);
            }
            if (CurrentUnit.Guard.HasValue)
            {
                UnequipItemFromUnit(CurrentUnit.Guard.Value, CurrentUnit);
            }
            if (CurrentUnit.Weapon.HasValue)
            {
                UnequipItemFromUnit(CurrentUnit.Weapon.Value, CurrentUnit);
            }
            if (CurrentUnit.Armor.HasValue)
            {
                UnequipItemFromUnit(CurrentUnit.Armor.Value, CurrentUnit);
            }
            if (CurrentUnit.Core.HasValue)
            {
                UnequipItemFromUnit(CurrentUnit.Core.Value, CurrentUnit);
            }
            if (CurrentUnit.Sensor.HasValue)
            {
                UnequipItemFromUnit(CurrentUnit.Sensor.Value, CurrentUnit);
            }
            PopulateItemCards();
            _middleButtonsPanel.PopulateMiddlePanel();
            // Marked modified so the stripped unit is submitted.
            _squadController.IsSquadModified = true;
            SetUnequipAllButtonState();
        }

        /// <summary>
        /// While locked, OnIndexChanged skips rebuilding cards and conversation;
        /// HandleIndexChangeFinished does both.
        /// </summary>
        private bool _isPopulateItemCardsLocked;
        public void LockPopulateItemCards()
        {
            _isPopulateItemCardsLocked = true;
        }

        public void UnlockPopulateItemCards()
        {
            _isPopulateItemCardsLocked = false;
        }

        /// <summary>
        /// While locked, OnIndexChanged doesn't fire CircleIndexChangeSignal.
        /// </summary>
        private bool _isCircleIndexChangedSignalFiringLocked;
        public void LockCircleIndexChangedSignalFiring()
        {
            _isCircleIndexChangedSignalFiringLocked = true;
        }

        public void UnlockCircleIndexChangedSignalFiring()
        {
            _isCircleIndexChangedSignalFiringLocked = false;
        }

        /// <summary>
        /// Equips onto the current unit. If another unit already holds the item, a warning asks
        /// first: accepting moves the item and reports true, cancelling reports false. An invalid
        /// item or a direct equip never calls the callback.
        /// </summary>
        public void EquipItem(ItemData? itemData, Action<bool> callback = null)
        {
            if (!HasItem(itemData))
            {
                return;
            }
            if (!itemData.HasValue)
            {
                return;
            }

            foreach (Unit unit in _squadController.CurrentSquad.Units)
            {
                // The index check keeps the current unit's own slots from triggering the warning.
                if (_equipmentController.IsItemEquippedOnUnit(itemData.Value, unit) &&
                    unit.Index != CurrentUnit.Index)
                {
                    ShowItemUnequipFromAnotherUnitAndEquipOnActiveUnitWarning(() =>
                    {
                        UnequipItemFromUnit(itemData.Value, unit);
                        HandleEquipItemOnCurrentUnit(itemData.Value);
                        callback?.Invoke(true);
                    }
                    , () => callback?.Invoke(false)
                    , unit.Index);
                    return;
                }
            }

            HandleEquipItemOnCurrentUnit(itemData.Value);
        }

        private bool _requestsFinished;
        /// <summary>
        /// After removal the removed item's category becomes the selected one and the active item
        /// view is emptied.
        /// </summary>
        public void UnequipItemFromCurrentUnit(ItemData? itemData)
        {
            if (!HasItem(itemData))
            {
                return;
            }
            if (!itemData.HasValue)
            {
                return;
            }
            UnequipItemFromUnit(itemData.Value, CurrentUnit);
            CurrentItemCategory = itemData.Value.Category;
            _inventoryPanel.PopulateActiveItemInCurrentItemContent(null);
            SetUnequipAllButtonState();
        }

        public void HandleIndexChangeFinished()
        {
            PopulateItemCards();
            SetConversation();
        }

        /// <summary>
        /// Requests stats again for every unit of the given squad without waiting, and re-reads the
        /// selected item.
        /// </summary>
        private void SquadController_OnSquadChanged(object sender, Squad squad)
        {
            RequestAndCacheUnitStats(squad.Units);
            CurrentItemData = CurrentUnit.GetItemByCategory(CurrentItemCategory);
        }

        /// <summary>
        /// The lists are emptied inside the final callback, so they stay filled while both requests
        /// are still in progress.
        /// </summary>
        private void HandleCacheUnitStatsAndPilotPositions()
        {
            RequestAndCacheUnitStats(_unitsWithChangedItems, () =>
            {
                RequestAndCachePilotPositions(_unitsWithChangedPilots, (() =>
                {
                    _middleButtonsPanel.Show();
                    _hasShownConversation = false;
                    PopulateItemCards();
                    _unitsWithChangedPilots.Clear();
                    _unitsWithChangedItems.Clear();
                }));
            });
        }

        /// <summary>
        /// Refreshes selection, inventory and cards after an item change. If the signal carries
        /// upgrade details and the selected item's equipment id matches the new item's, the new
        /// item is equipped so the unit holds the upgraded data.
        /// </summary>
        private void OnItemChanged(ItemData.ChangeSignal signal)
        {
            CurrentItemData = CurrentUnit.GetItemByCategory(CurrentItemCategory);
            _inventoryPanel.LoadInventoryForCategory(CurrentItemCategory);
            _inventoryPanel.PopulateActiveItemInCurrentItemContent(CurrentItemData);
            PopulateItemCards();
            if (signal.UpgradeDetails != null && CurrentItemData != null)
            {
                if (!string.IsNullOrWhiteSpace(CurrentItemData?.EquipmentId))
                {
                    if (CurrentItemData.Value.EquipmentId.Equals(signal.UpgradeDetails.NewItem.EquipmentId))
                    {
                        HandleEquipItemOnCurrentUnit(signal.UpgradeDetails.NewItem);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the inventory on the chosen category and shows the current unit's item in it.
        /// </summary>
        private void OnItemCategoryChanged(ItemCategoryChangeSignal data)
        {
            CurrentItemCategory = data.ItemCategory;
            ShowInventoryPanel();
            HideUnitDetailsPanel();
            CurrentItemData = CurrentUnit.GetItemByCategory(data.ItemCategory);
            _inventoryPanel.PopulateActiveItemInCurrentItemContent(CurrentItemData);
            _inventoryPanel.LoadInventoryForCategory(data.ItemCategory);
        }

        private void UnequipItemFromUnit(ItemData itemData, Unit unit)
        {
            _equipmentController.UnequipItemFromUnit(itemData, unit);
            // Any unequip marks the squad modified; the selection is cleared only for the
            // selected item.
            _squadController.IsSquadModified = true;
            if (CurrentItemData == itemData)
            {
                CurrentItemData = null;
            }
            // The unit may not be the current one, but the refresh still updates every view.
            HandleChangeEquipmentOnUnit(itemData, unit);
        }

        /// <summary>
        /// The disabled overlay covers the strip-all button while the unit has nothing equipped.
        /// </summary>
        private void SetUnequipAllButtonState()
        {
            _unequipAllButtonDisabledGameObject.SetActive(CurrentUnit.IsNotEquipped);
        }

        /// <summary>
        /// ref lets the equipment controller change the item value; that value then becomes
        /// CurrentItemData.
        /// </summary>
        private void HandleEquipItemOnCurrentUnit(ItemData itemData)
        {
            _equipmentController.EquipItemOnUnit(ref itemData, CurrentUnit);
            if (CurrentUnit.IsFullyEquipped)
            {
                // Only fully equipped units are queued, since stats are calculated only for them.
                _unitsWithChangedItems.AddIfNotContained(CurrentUnit);
            }
            CurrentItemData = itemData;
            _squadController.IsSquadModified = true;
            HandleChangeEquipmentOnUnit(itemData, CurrentUnit);
            _inventoryPanel.PopulateActiveItemInCurrentItemContent(CurrentItemData);
            PopulateItemCards();
            SetUnequipAllButtonState();
        }

        /// <summary>
        /// Refreshes inventory, hangar guards, portraits, equipped-state listeners, middle panel
        /// and cards after any equip or unequip. During a tutorial it submits at once and fires
        /// Item_Equipped only when the submit reports success.
        /// </summary>
        private void HandleChangeEquipmentOnUnit(ItemData itemData, Unit unit)
        {
            var itemCategory = GetItemCategory(itemData);
            // Records the current unit, not the unit passed in, when a pilot changes.
            CheckAddCurrentUnitToUnitsWithChangedPilots(itemData);
            _inventoryPanel.LoadInventoryForCategory(itemCategory);
            _hangarController.UpdateGuardGameObjects(_squadController.CurrentSquad.Units);
            _pilotVisualController.UpdatePortraits(_squadController.CurrentSquad.Units);
            _signalBus.Fire(new UnitEquippedStateChangeSignal(unit, unit.GetEquippedState()));
            _middleButtonsPanel.PopulateMiddlePanel();
            // Called directly so stats are requested again and the selection re-read without a
            // real squad change.
            SquadController_OnSquadChanged(this, _squadController.CurrentSquad);
            PopulateItemCards();
            _inventoryPanel.PopulateActiveItemInCurrentItemContent(CurrentItemData);

            if (_ftueController.TutorialIsInProgress)
            {
                _squadController.SubmitTemplateSquad(_squadController.CurrentSquad, (x) => {

                    if (x)
                    {
                        _signalBus.Fire(new TutorialSignal(TutorialHooks.Item_Equipped));
                    }

                });
            }
        }

        /// <summary>
        /// One element per squad unit, starting at the current index; during a tutorial dragging
        /// stays off until CheckEnableDragControlTutorial.
        /// </summary>
        private void InitializeDragControl()
        {
            var data = new DragControl.Data
            {
                InvertDragHorizontal = _invertDragHorizontal,
                InvertIndexHorizontal = _invertIndexHorizontal,
                ImmediateIndexChange = true,
                DragStartThreshold = _dragStartThreshold,
                SnapSpeed = _snapSpeed,
                ElementWidthToScreenWidthPercentage = _elementWidthToScreenWidthPercentage,
                InputCoefficient = _dragCoefficient,
                ClampCoefficient = _clampCoefficient,
                StartingIndex = CurrentUnitIndex,
                ElementsCount = _squadController.CurrentSquad.Units.Count
            };
            _dragControl.Initialize(data);

            if (_ftueController.TutorialIsInProgress)
            {
                _dragControl.Deactivate();
            }
        }

        private void CheckAddCurrentUnitToUnitsWithChangedPilots(ItemData itemData)
        {
            if (GetItemCategory(itemData) == ItemCategory.Pilot)
            {
                _unitsWithChangedPilots.AddIfNotContained(CurrentUnit);
            }
        }

        /// <summary>
        /// The category comes from the item's definition; a missing CategoryID becomes 0 before the
        /// cast.
        /// </summary>
        private ItemCategory GetItemCategory(ItemData itemData)
        {
            return (ItemCategory)_gameItemController.GetItem(itemData).CategoryID.GetValueOrDefault();
        }

        /// <summary>
        /// An item counts only when the nullable has a value and its Id is set.
        /// </summary>
        private static bool HasItem(ItemData? itemData)
        {
            if (!itemData.HasValue)
            {
                return false;
            }
            if (!itemData.GetValueOrDefault().Id.HasValue)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The title gets the other unit's number, one-based: unit index 2 shows 3. Dismissing the
        /// popup runs the same callback as Cancel.
        /// </summary>
        private void ShowItemUnequipFromAnotherUnitAndEquipOnActiveUnitWarning(Action acceptCallback, Action cancelCallback, int unitIndex)
        {
            var positiveButton = NoticeButtonData.Factory.PositiveWithTickSetup(ButtonTextId.Accept
                                                                                , () => acceptCallback?.Invoke());
            var negativeButton = NoticeButtonData.Factory.NegativeWithCrossSetup(ButtonTextId.Cancel, 
                                                                          () => cancelCallback?.Invoke());
            string title = ScriptLocalization.Notices.equipFromOtherUnitWarning;
            LocalizationManager.ApplyLocalizationParams(ref title, new Dictionary<string, object>() { { "AMOUNT", (unitIndex + 1).ToString() } });
            _signalBus.Fire(new NoticePopup.Signal(title, positiveButton, negativeButton, () => cancelCallback?.Invoke()));
        }

        /// <summary>
        /// The message gets the unit's one-based number; the No button and dismissing do nothing.
        /// </summary>
        private void ShowUnequipAllItemsFromUnitConfirmation(Action resetCallback, Action noCallback, Unit unit)
        {
            var positiveButton = new NoticeButtonData(() => resetCallback?.Invoke()
                                                    , ButtonTextId.Reset
                                                    , UIColors.Positive
                                                    , BackgroundColorType.Blue
                                                    , ButtonIconType.Cross);
            var negativeButton = new NoticeButtonData(() => noCallback?.Invoke()
                                                    , ButtonTextId.No
                                                    , UIColors.Negative
                                                    , BackgroundColorType.Red
                                                    , ButtonIconType.None);
            string message = ScriptLocalization.Notices.stripUnitMessage;
            LocalizationManager.ApplyLocalizationParams(ref message, new Dictionary<string, object>() { { "AMOUNT", (unit.Index + 1).ToString() } });
            var signal = new NoticePopup.Signal(ScriptLocalization.Notices.stripUnitTitle, ScriptLocalization.Notices.stripUnitSubline, message, positiveButton, negativeButton, () => { });
            _signalBus.Fire(signal);
        }

        /// <summary>
        /// Waits one frame, then selects circle 0 and sends each unit's equipped state.
        /// </summary>
        private IEnumerator SetupIndexCircles()
        {
            yield return null;
            _signalBus.Fire(new CircleIndexChangeSignal(0));
            foreach (var unit in _squadController.CurrentSquad.Units)
            {
                _signalBus.Fire(new UnitEquippedStateChangeSignal(unit, unit.GetEquippedState()));
            }
        }

        /// <summary>
        /// Results are ignored here; callers only wait for completion. An empty or null list calls
        /// back at once.
        /// </summary>
        private void RequestAndCacheUnitStats(List<Unit> units, Action callback = null)
        {
            if (units == null || units.Count == 0)
            {
                callback?.Invoke();
                return;
            }
            _statController.CalculateUnitsStats(units, (List<GSItem.UnitIndexStatsData> results) =>
            {
                callback?.Invoke();
            });
        }

        /// <summary>
        /// Units with no pilot or a pilot without an Id are skipped; an empty or null list calls
        /// back at once.
        /// </summary>
        private void RequestAndCachePilotPositions(List<Unit> units, Action callback = null)
        {
            if (units == null || units.Count == 0)
            {
                callback?.Invoke();
                return;
            }
            var pilotIDsToBeRequested = new List<PilotIdGridIdData>();
            foreach (var unit in units)
            {
                if (unit.Pilot.HasValue)
                {
                    var pilotValue = unit.Pilot.Value;
                    if (unit.Pilot.Value.Id.HasValue)
                    {
                        var pilotId = unit.Pilot.Value.Id.Value;
                        pilotIDsToBeRequested.Add(new PilotIdGridIdData()
                        {
                            pilotID = unit.Pilot.Value.Id.Value,
                            gridID = -1,
                        });
                    }
                }
            }
            _gameItemController.GetPilotPositions(pilotIDsToBeRequested, results =>
            {
                callback?.Invoke();
            });
        }

        /// <summary>
        /// Loaded additively and made the active scene; the callback runs once loading finishes.
        /// </summary>
        private void CheckLoadHangarScene(Action callback)
        {
            _assetController.LoadSceneAsync((int)BuildSceneIndex.Hangar, isAdditive: true, setAsActiveScene: true, callback);
        }

        /// <summary>
        /// A configured 5 becomes 10; larger values are kept.
        /// </summary>
        private void SetMinimumSubmitTemplateSquadInterval()
        {
            if (_submitTemplateSquadInterval < MinimumSubmitTemplateSquadInterval)
            {
                _submitTemplateSquadInterval = MinimumSubmitTemplateSquadInterval;
            }
        }

        /// <summary>
        /// _isActive is checked again after each wait, since OnDispose may have run during it. No
        /// callback is passed, so timed submits are fire-and-forget.
        /// </summary>
        private IEnumerator ScheduledSubmitCurrentTemplateSquad()
        {
            while (_isActive)
            {
                yield return new WaitForSeconds(_submitTemplateSquadInterval);
                if (_isActive && _squadController.IsSquadModified && !IsInventoryPanelVisible)
                {
                    _squadController.SubmitTemplateSquad(_squadController.CurrentSquad,null,null);
                }
            }
        }

        /// <summary>
        /// Pending changes to the old squad are submitted before switching, and the category is
        /// reset to Default.
        /// </summary>
        public void ChangeSquad(int number)
        {
            if (_squadController.IsSquadModified)
            {
                _squadController.SubmitTemplateSquad(_squadController.CurrentSquad,null,null);
            }
            CurrentItemCategory = ItemCategory.Default;
            _squadController.ChangeSquad(number);
        }
    }
}
