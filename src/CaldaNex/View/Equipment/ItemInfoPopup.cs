/*
 * Shows a detailed popup for one item: a pooled item card, its localized description, and tabs to
 * enhance, upgrade or dismantle it. Zenject builds it through Factory with a Signal, and Manager
 * is told through HandleDispose when the popup goes away. Construct stores the signal and
 * initializes the dismantler and upgrader. Start then calls Open, which spawns the card, hands it
 * to both helpers and picks the tabs. While enabled, the popup listens on the SignalBus: an item
 * change reopens it with the new item data, and a view change closes it.
 */
using CaldaNex.Data.Equipment;
using CaldaNex.Data.Signals;
using CaldaNex.Interfaces;
using CaldaNex.UI.Popup;
using CaldaNex.View.Formation;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using Zenject;

namespace CaldaNex.View.Equipment
{
    public class ItemInfoPopup : BasePopup
    {
        /// <summary>
        /// PlayerPrefs key that OnDismantleTabSelected reads and the checkmark button flips between
        /// 1 and 0. When it holds 1, entering the dismantle tab does not show the warning panel. An
        /// unset key reads as 0.
        /// </summary>
        private const string AutoShowDismantleWarningPopupPersistentKey = "auto_show_dismantle_warning_popup";
        
        public class Factory : PlaceholderFactory<Signal, ItemInfoPopup>
        {
        }

        /// <summary>
        /// Carries what Open needs: the item to show and whether the dismantle tab should start
        /// selected. ShowDismantle defaults to false, which is also what the reopen after an item
        /// change uses.
        /// </summary>
        public class Signal
        {
            public readonly ItemData ItemData;
            public readonly bool ShowDismantle;

            public Signal(ItemData itemData, bool showDismantle = false)
            {
                ItemData = itemData;
                ShowDismantle = showDismantle;
            }
        }

        /// <summary>
        /// Popup manager specialised for this popup; Dispose calls its HandleDispose before the
        /// GameObject is destroyed.
        /// </summary>
        public class Manager : PopupManager<Signal, ItemInfoPopup, Factory>
        {
            [Inject]
            public Manager(SignalBus signalBus, Factory factory, Transform parent) : base(signalBus, factory, parent)
            {
            }
        }

        private ItemInfoPopup.Manager _manager;
        private IGameItemController _gameItemController;
        private ILocalizationController _localizationController;
        private IFTUEController _ftueController;
        private ItemCard.Pool _itemCardPool;
        private SignalBus _signalBus;
        /// <summary>
        /// Card spawned from _itemCardPool by UpdateItem and returned to the pool by
        /// ClearActiveItemCard; it is null when no card is shown.
        /// </summary>
        private ItemCard _activeItemCard;
        /// <summary>
        /// Signal injected at creation; Start opens the popup with it.
        /// </summary>
        private Signal _signal;

        [SerializeField, TabGroup("References")] private RectTransform _currentItemContent;
        [SerializeField, TabGroup("References")] private TextMeshProUGUI _infoLabel;
        [SerializeField, TabGroup("References")] private CaldaNex.UI.Tab.Tab _enhanceTab;
        [SerializeField, TabGroup("References")] private CaldaNex.UI.Tab.Tab _upgradeTab;
        [SerializeField, TabGroup("References")] private CaldaNex.UI.Tab.Tab _dismantleTab;
        [SerializeField, TabGroup("References")] private GameObject _warningPanelGameObject;
        [SerializeField, TabGroup("References")] private GameObject _warningPanelCheckmarkTickGameObject;
        [SerializeField, TabGroup("Upgrade")] private EquipmentUpgrader _equipmentUpgrader;
        [SerializeField, TabGroup("Dismantle")] private ItemDismantler _itemDismantler;

        /// <summary>
        /// Zenject calls this on creation, before Start, so both helper components are initialized
        /// by the time Open hands them a card.
        /// </summary>
        [Inject]
        public void Construct(IGameItemController gameItemController, ItemCard.Pool itemCardPool, SignalBus signalBus,
            ILocalizationController localizationController, IFTUEController ftueController, ItemInfoPopup.Manager manager, Signal signal)
        {
            _ftueController = ftueController;
            _manager = manager;
            _localizationController = localizationController;
            _signalBus = signalBus;
            _gameItemController = gameItemController;
            _itemCardPool = itemCardPool;
            _signal = signal;
            
            _itemDismantler.Initialize();
            _equipmentUpgrader.Initialize();
        }

        /// <summary>
        /// Returns the active card to the pool, disposes the helpers, notifies the manager and
        /// destroys the popup's GameObject. Close and any view change both end here.
        /// </summary>
        public void Dispose()
        {
            _itemDismantler.Dispose();
            _equipmentUpgrader.Dispose();
            
            ClearActiveItemCard();
            _equipmentUpgrader.Dispose();
            _itemDismantler.Dispose();
            
            _manager.HandleDispose();
            Destroy(gameObject);
        }

        /// <summary>
        /// These subscriptions are paired with the unsubscribes in OnDisable, so the handlers only
        /// run while the popup is active.
        /// </summary>
        public void OnEnable()
        {
            _signalBus.Subscribe<ItemData.ChangeSignal>(OnItemChangeSignalReceived);
            _signalBus.Subscribe<ViewChangedSignal>(OnViewChanged);
        }

        public void OnDisable()
        {
            _signalBus.Unsubscribe<ItemData.ChangeSignal>(OnItemChangeSignalReceived);
            _signalBus.Unsubscribe<ViewChangedSignal>(OnViewChanged);
        }

        private void Start()
        {
            Open(_signal);
        }

        private void OnViewChanged(ViewChangedSignal signal)
        {
            Dispose();
        }

        /// <summary>
        /// The order matters. UpdateItem has to spawn the card before the dismantler receives it.
        /// The tabs are set last, from the item's category and equipped state.
        /// </summary>
        public void Open(Signal signal)
        {
            UpdateItem(signal.ItemData);
            
            _itemDismantler.SetItemCard(_activeItemCard);
            
            SetTabs(signal.ItemData, signal.ShowDismantle);
        }

        public void Close()
        {
            Dispose();
        }

        public void UpdateItem(ItemData itemData)
        {
            // While the tutorial is on the equipment view, a card already shown and its
            // description are kept as they are.
            if (_activeItemCard != null && _ftueController.TutorialIsInProgress && _ftueController.CurrentViewState == States.Equipment)
            {
                return;
            }

            // The old card goes back to the pool before a new one is spawned under
            // _currentItemContent, so the popup holds at most one card.
            ClearActiveItemCard();
            _activeItemCard = _itemCardPool.Spawn(new ItemCard.CreationParams(itemData, _currentItemContent, false, ItemCard.CreationParams.ContextType.ItemInfoPopup));
            _equipmentUpgrader.SetItemCard(_activeItemCard);
            // The translation key is the item's DescriptionID as a string, passed together with
            // "Equipment/Desc".
            _infoLabel.text = _localizationController.GetTranslation(_activeItemCard.GSItem.DescriptionID.Value.ToString(), "Equipment/Desc");
        }

        public void OnUpgradeTabSelected()
        {
            // Rebinds the upgrader to the card currently shown when the upgrade tab is chosen.
            _equipmentUpgrader.SetItemCard(_activeItemCard);
        }

        public void OnDismantleTabSelected()
        {
            // Entering the dismantle tab shows the warning panel unless the persisted key holds 1.
            if (PlayerPrefs.GetInt(AutoShowDismantleWarningPopupPersistentKey) == 1) return;

            _warningPanelGameObject.SetActive(true);
        }

        public void OnWarningButtonClicked()
        {
            _warningPanelGameObject.SetActive(true);
        }

        public void OnWarningPopupCheckmarkButtonClicked()
        {
            // Flips the persisted key between 1 and 0 and shows or hides the checkmark tick to
            // match.
            if (PlayerPrefs.GetInt(AutoShowDismantleWarningPopupPersistentKey) == 1)
            {
                PlayerPrefs.SetInt(AutoShowDismantleWarningPopupPersistentKey, 0);
                _warningPanelCheckmarkTickGameObject.SetActive(false);
            }
            else
            {
                PlayerPrefs.SetInt(AutoShowDismantleWarningPopupPersistentKey, 1);
                _warningPanelCheckmarkTickGameObject.SetActive(true);
            }
        }

        public void OnCloseWarningButtonClicked()
        {
            _warningPanelGameObject.SetActive(false);
        }

        /// <summary>
        /// All three tabs are hidden first, then shown again by category. Pilot and Guard items get
        /// only the upgrade tab. Other items get enhance, plus dismantle only when they are not
        /// equipped. Example: an unequipped weapon opened with showDismantle true shows both tabs,
        /// with dismantle active.
        /// </summary>
        private void SetTabs(ItemData itemData, bool showDismantle)
        {
            _enhanceTab.gameObject.SetActive(false);
            _upgradeTab.gameObject.SetActive(false);
            _dismantleTab.gameObject.SetActive(false);

            if (itemData.Category == ItemCategory.Pilot || itemData.Category == ItemCategory.Guard)
            {
                _upgradeTab.gameObject.SetActive(true);
                _upgradeTab.Activate();
            }
            else
            {
                _enhanceTab.gameObject.SetActive(true);
                
                if (itemData.IsEquipped())
                {
                    _dismantleTab.gameObject.SetActive(false);
                    _enhanceTab.Activate();
                }
                else
                {
                    _dismantleTab.gameObject.SetActive(true);
                    
                    if (showDismantle)
                    {
                        _enhanceTab.Deactivate();
                        _dismantleTab.Activate();
                    }
                    else
                    {
                        _enhanceTab.Activate();
                        _dismantleTab.Deactivate();
                    }
                }
                
            }

        }

        private void ClearActiveItemCard()
        {
            // Does nothing when no card is held, so repeated calls despawn a card only once.
            if (_activeItemCard != null)
            {
                _itemCardPool.Despawn(_activeItemCard);
                _activeItemCard = null;
            }
        }

        /// <summary>
        /// Reopens the popup with the changed item. A level change is checked first, then an
        /// upgrade, and each reloads GameItemData from the controller before Open. The new Signal
        /// leaves ShowDismantle false, so the tabs return to their default selection. A signal
        /// carrying neither detail is ignored.
        /// </summary>
        private void OnItemChangeSignalReceived(ItemData.ChangeSignal signal)
        {
            if (signal.LevelItemDetails != null)
            {
                var newItemData = signal.LevelItemDetails.NewItemData;
                newItemData.GameItemData = _gameItemController.GetItem(newItemData);
                
                Open(new Signal(newItemData));
                return;
            }

            if (signal.UpgradeDetails != null)
            {
                var newItemData = signal.UpgradeDetails.NewItem;
                newItemData.GameItemData = _gameItemController.GetItem(newItemData);
                
                Open(new Signal(newItemData));
                return;
            }
        }
    }
}
