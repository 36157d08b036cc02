/*
 * Fills a scrollable collection panel with pooled item cards, shown either as a vertical list or
 * as a tiled grid, and keeps the two layouts in step. Construct stores the injected services.
 * Initialize must be given the owning CollectionView before LoadCollection runs, because card
 * spawning reads its IsTiled flag. LoadCollection resets scroll state, returns the previous cards
 * to the pool, spawns one card per entry that the collection service generates for this panel
 * type, and then forces the layout rescalers to rebuild. Spawned cards stay in _itemCards until
 * ClearItemCards despawns them, which Initialize, Hide and Dispose all do.
 */
using Zenject;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Control;
using CaldaNex.Data.Common;
using CaldaNex.Data.Equipment;
using CaldaNex.Interfaces;
using CaldaNex.UI.Animation;
using CaldaNex.View.Formation;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using static CaldaNex.View.Formation.ItemCard.CreationParams;

namespace CaldaNex.View.Equipment
{
    public class CollectionItemPanel : MonoBehaviour
    {
        /// <summary>
        /// Chooses which entries the collection service generates, and only the Character value
        /// lets a card be marked as the unlockable one.
        /// </summary>
        [SerializeField]
        private ECollectionTypeOfPanel _typeOfPanel;
        [SerializeField, TabGroup("Content")]
        private GameObject _inventoryContentContainerGameObject;
        [SerializeField, TabGroup("Content")]
        private GameObject _inventoryContentScrollbarGameObject;
        [SerializeField, TabGroup("Content")]
        private RectTransform _inventoryContent;
        [SerializeField, TabGroup("Content")]
        private ScrollRect _inventoryContentScrollRect;
        [SerializeField, TabGroup("Content")]
        private VerticalContentRescaler _inventoryContentRescaler;
        [SerializeField, TabGroup("Tiled Content")]
        private GameObject _inventoryTiledContentContainerGameObject;
        [SerializeField, TabGroup("Tiled Content")]
        private GameObject _inventoryTiledContentScrollbarGameObject;
        [SerializeField, TabGroup("Tiled Content")]
        private RectTransform _inventoryContentTiled;
        [SerializeField, TabGroup("Tiled Content")]
        private ScrollRect _inventoryContentTiledScrollRect;
        [SerializeField, TabGroup("Tiled Content")]
        private TiledContentRescaler _inventoryContentTiledRescaler;
        [SerializeField, TabGroup("Animation")]
        private UIAnimationSequencer _uiAnimationSequencer;
        /// <summary>
        /// Cards currently taken from _itemCardPool. ClearItemCards is where they are returned, so
        /// every spawned card must be added here.
        /// </summary>
        private readonly List<ItemCard> _itemCards = new List<ItemCard>();
        private IEquipmentController _equipmentController;
        private ItemCollectionService _itemCollectionService;
        private IInventoryController _inventoryController;
        private IFTUEController _ftueController;
        SignalBus _signalBus;
        private ItemCard.Pool _itemCardPool; 
        private CollectionView _collectionView;
        /// <summary>
        /// Set during PopulateItems to the last Character card whose shards reach its cost and that
        /// is not maxed. It is then used to choose which card gets the tutorial highlight.
        /// </summary>
        private RectTransform _firstUnlockableGuardCard;

        [Inject]
        public void Construct(
            IEquipmentController equipmentController,
            IGameItemController gameItemController,
            ISquadController squadController,
            ICoroutineController coroutineController,
            ItemCard.Pool itemCardPool,
            ItemCollectionService itemCollectionService,
            IInventoryController inventoryController,
            IFTUEController ftueController,
            SignalBus signalBus
        )
        {
            _signalBus = signalBus;
            _ftueController = ftueController;
            _itemCollectionService = itemCollectionService;
            _inventoryController = inventoryController;
            _equipmentController = equipmentController;
            _itemCardPool = itemCardPool;
        }

        /// <summary>
        /// The view is stored first because PopulateItems reads its IsTiled flag. After that, the
        /// equipment reload and the collection request are started, and any cards left over from
        /// earlier use go back to the pool.
        /// </summary>
        public void Initialize(CollectionView collectionView)
        {
            _collectionView = collectionView;
            _equipmentController.Reload();
            _inventoryController.GetCollection(OnCollectionLoaded);
            ClearItemCards();
        }

        private void OnCollectionLoaded(Data.Responses.GetUniqueItemsResponse obj)
        {

        }

        public void Dispose()
        {
            ClearItemCards();
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Cards are despawned first. Then the sequencer is stopped, snapped to its final state and
        /// given an empty group list, so it holds no animation groups of the returned cards once
        /// the panel is deactivated.
        /// </summary>
        public void Hide()
        {
            ClearItemCards();
            _uiAnimationSequencer.Stop();
            _uiAnimationSequencer.SetAllToFinalState();
            _uiAnimationSequencer.UIAnimationGroups = new List<UIAnimationGroup>();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Does nothing while the panel is inactive in the hierarchy, so Show must come first.
        /// Otherwise it rebuilds every card from scratch instead of updating the existing ones.
        /// </summary>
        public void LoadCollection()
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            SetPanelDefault();
            ClearItemCards();
            PopulateItems();
            RebuildInterfaceContentScalers();
        }

        private void PopulateItems()
        {
            var collectionData = _itemCollectionService.GenerateCollectionItemData(_typeOfPanel);
            foreach (var itemData in collectionData)
            {
                // Each card is parented to the container for the view's current layout, so
                // ChangeTiled has to move the cards if the layout later switches.
                var itemCard = _itemCardPool.Spawn(new ItemCard.CreationParams(
                    itemData.Item,
                    _collectionView.IsTiled ? _inventoryContentTiled : _inventoryContent,
                    _collectionView.IsTiled,
                    ContextType.CollectionPanel
                ));
                // We hide these as they don't turn off on their own in this context
                itemCard.ToggleLevel(false);
                itemCard.ToggleAmount(false);

                // Missing counts read as zero, so an entry with neither shards nor cost counts as
                // unlockable (0 >= 0). With 5 shards against a cost of 10, it does not.
                if (itemData.Shard.Count.GetValueOrDefault() >= itemData.Cost.Count.GetValueOrDefault() && !itemData.IsMax)
                {
                    if (_typeOfPanel == ECollectionTypeOfPanel.Character)
                    {
                        _firstUnlockableGuardCard = itemCard.transform as RectTransform;
                    }
                }

                // Every card starts without a highlight, so a reused pooled card cannot carry one
                // over from an earlier load.
                itemCard.SetTutorialHighlight(false);
                _itemCards.Add(itemCard);
            }
            // At most one card is highlighted: the one whose transform matches the stored
            // unlockable card. If none matches, the null-conditional skips the call.
            _itemCards.LastOrDefault(x => x.transform == _firstUnlockableGuardCard)?.SetTutorialHighlight(true);
        }

        /// <summary>
        /// Forces both rescalers and both scroll rects to recompute their layout right away, so
        /// content size and scroll bounds match the newly spawned cards.
        /// </summary>
        private void RebuildInterfaceContentScalers()
        {
            _inventoryContentRescaler.ForceRebuild();
            _inventoryContentRescaler.ForceRebuild();
            _inventoryContentTiledRescaler.ForceRebuild();
            _inventoryContentScrollRect.Rebuild(CanvasUpdate.Layout);
            _inventoryContentTiledScrollRect.Rebuild(CanvasUpdate.Layout);
        }

        /// <summary>
        /// Halts any running animation, clears scroll momentum and moves both contents back to the
        /// top (y = 0) while keeping their horizontal offset.
        /// </summary>
        private void SetPanelDefault()
        {
            _uiAnimationSequencer.Stop();
            _inventoryContentScrollRect.velocity = Vector2.zero;
            _inventoryContentTiledScrollRect.velocity = Vector2.zero;
            _inventoryContent.anchoredPosition = new Vector2(_inventoryContent.anchoredPosition.x, 0);
            _inventoryContentTiled.anchoredPosition = new Vector2(_inventoryContentTiled.anchoredPosition.x, 0);
        }

        /// <summary>
        /// Only one container and its scrollbar are active at a time. Each existing card is
        /// reparented and switched to the matching display mode. Its local scale is then reset to
        /// one, because SetParent keeps world scale and would otherwise leave a changed local scale
        /// under a differently scaled container.
        /// </summary>
        public void ChangeTiled(bool isTiled)
        {
            _inventoryContentContainerGameObject.SetActive(!isTiled);
            _inventoryContentScrollbarGameObject.SetActive(!isTiled);
            _inventoryTiledContentContainerGameObject.SetActive(isTiled);
            _inventoryTiledContentScrollbarGameObject.SetActive(isTiled);

            foreach (var itemCard in _itemCards)
            {
                itemCard.transform.SetParent(isTiled ? _inventoryContentTiled : _inventoryContent);
                
                if (isTiled)
                {
                    itemCard.ShowTiled();
                }
                else
                {
                    itemCard.ShowList();
                }

                itemCard.transform.localScale = Vector3.one;
            }
        }

        private void BuildAnimationSequencer()
        {
            _uiAnimationSequencer.UIAnimationGroups = new List<UIAnimationGroup>();
            for (var i = _itemCards.Count - 1; i >= 0; i--)
            {
                _uiAnimationSequencer.UIAnimationGroups.Add(_itemCards[i].ShowAnimationGroup);
            }
        }

        /// <summary>
        /// Returns every card to the pool before emptying the list; with no cards it does nothing.
        /// </summary>
        private void ClearItemCards()
        {
            _itemCards.ForEach(x => _itemCardPool.Despawn(x));
            _itemCards.Clear();
        }

        private static bool HasItem(ItemData? itemData)
        {
            if (!itemData.HasValue)
            {
                return false;
            }

            return itemData.Value.Id.HasValue;
        }
    }
}
