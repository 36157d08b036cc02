/*
 * Drives a collection screen made of two item panels and a row of category tabs. OnLoad registers
 * the view with the inventory controller, initializes and loads both panels, activates the first
 * tab, and then fires the Collection_Loaded tutorial signal. OnDispose removes the registration.
 * While the view is registered, every inventory update reloads both panels. In this class the
 * tiled flag is only stored and exposed through IsTiled.
 */
using System;
using System.Collections.Generic;
using CaldaNex.Data.Equipment;
using CaldaNex.Data.FTUE;
using CaldaNex.Interfaces;
using CaldaNex.View.Equipment;
using Sirenix.OdinInspector;
using UnityEngine;
using Zenject;

namespace CaldaNex.View
{
    public class CollectionView
            :
            BaseView,
            IInventoryObserver
    {
        #region Tabs

        /// <summary>
        /// Must hold at least one tab, because OnLoad selects _collectionTabs[0]; an empty list
        /// throws ArgumentOutOfRangeException there.
        /// </summary>
        [SerializeField, TabGroup("Tabs")] private List<CollectionTab> _collectionTabs;
        public bool IsTiled => _isTiled;

        /// <summary>
        /// Starts true, so IsTiled reports tiled until SetTiled is called.
        /// </summary>
        private bool _isTiled = true;

        #endregion

        #region List Content

        [SerializeField, TabGroup("List Content")] private GameObject         _listContentPanelGameObject;
        [SerializeField, TabGroup("List Content")] private RectTransform      _listContentUnequippedContainer;
        [SerializeField, TabGroup("List Content")] private RectTransform      _listContentEquippedContainer;
        [SerializeField, TabGroup("List Content")] private RectTransform      _listContentNotFoundYetContainer;
        [SerializeField, TabGroup("List Content")] private RectTransform      _listContentParentRectTransform;
        [SerializeField, TabGroup("List Content")] private UnityEngine.UI.ScrollRect _listContentScrollRect;

        #endregion

        #region Tiled Content

        [SerializeField, TabGroup("Tiled Content")] private GameObject               _tiledContentPanelGameObject;
        [SerializeField, TabGroup("Tiled Content")] private RectTransform            _tiledContentUnequippedContainer;
        [SerializeField, TabGroup("Tiled Content")] private RectTransform            _tiledContentEquippedContainer;
        [SerializeField, TabGroup("Tiled Content")] private RectTransform            _tiledContentNotFoundYetContainer;
        [SerializeField, TabGroup("Tiled Content")] private RectTransform            _tiledContentParentRectTransform;
        [SerializeField, TabGroup("Tiled Content")] private UnityEngine.UI.ScrollRect _tiledContentTiledScrollRect;

        #endregion

        #region Other

        [SerializeField, TabGroup("Other")]  private CollectionItemPanel       _collectionPilotPanel;
        [SerializeField, TabGroup("Other")]  private CollectionItemPanel       _collectionGuardPanel;

        #endregion

        private ICraftingController         _craftingController;
        private IInventoryController        _inventoryController;
        private SignalBus                   _signalBus;

        /// <summary>
        /// Zenject calls this method. OnLoad and OnDispose use these fields without null checks, so
        /// injection must run before either of them.
        /// </summary>
        [Inject]
        private void Construct(
                ICraftingController craftingController,
                IInventoryController inventoryController,
                SignalBus signalBus
        )
        {
            _signalBus = signalBus;
            _craftingController = craftingController;
            _inventoryController = inventoryController;
        }

        protected override void OnLoad(params object[] parameters)
        {
            // Paired with Unsubscribe in OnDispose.
            _inventoryController.Subscribe(this);

            // Each panel is initialized with this view before its first LoadCollection.
            // UpdateInventory later reloads the same two panels.
            _collectionPilotPanel.Initialize(this);
            _collectionPilotPanel.LoadCollection();
            _collectionGuardPanel.Initialize(this);
            _collectionGuardPanel.LoadCollection();

            OnItemCategoryTabSelected(_collectionTabs[0]);

            // Fired last, after both panels have loaded and a tab is active.
            _signalBus.Fire(new TutorialSignal(TutorialHooks.Collection_Loaded));
        }

        protected override void OnDispose()
        {
            _inventoryController.Unsubscribe(this);
        }

        /// <summary>
        /// Walks every tab: the one equal to selectedTab is activated and its category is selected,
        /// and all others are deactivated. If selectedTab is not in the list, every tab ends up
        /// deactivated and no category is selected. If it appears twice, SelectItemCategory runs
        /// once per occurrence.
        /// </summary>
        public void OnItemCategoryTabSelected(CollectionTab selectedTab)
        {
            foreach (CollectionTab tab in _collectionTabs)
            {
                if (tab != selectedTab)
                {
                    tab.Deactivate();
                    continue;
                }

                tab.Activate();

                SelectItemCategory(selectedTab.ItemCategory);
            }
        }

        public void SetTiled(bool value)
        {
            _isTiled = value;
        }

//
// Inventory delegates & events
//

        public void UpdateInventory(params ItemData[] changes)
        {
            // The changed items are not inspected, so any update, even one with an empty changes
            // array, reloads both panels in full.
            _collectionPilotPanel.LoadCollection();
            _collectionGuardPanel.LoadCollection();
        }

//
// Class methods
//

        private void SelectItemCategory(ItemCategory itemCategory)
        {
        }
    }
}
