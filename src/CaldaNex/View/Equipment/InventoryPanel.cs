/*
 * Builds the item list for one equipment category from the equipment controller's equipped and
 * unequipped items. It spawns pooled ItemCard objects into the ItemContainer and shows a separate
 * copy of the selected item in the active-item slot, whose actions ItemButtonsPanel runs.
 * Initialize must run before any load: it subscribes to inventory changes and card-selection
 * signals and restores the tile/list choice from PlayerPrefs, and Dispose removes those
 * subscriptions. Every load despawns the previous cards, so _itemCards only holds the cards of the
 * last category loaded, and inventory changes reload that same category.
 */
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Control;
using CaldaNex.Data.Common;
using CaldaNex.Data.Equipment;
using CaldaNex.Data.Squads;
using CaldaNex.Interfaces;
using CaldaNex.UI.Animation;
using CaldaNex.View.Common;
using CaldaNex.View.Formation;
using ModestTree;
using Sirenix.OdinInspector;
using UnityEngine;
using Zenject;

namespace CaldaNex.View.Equipment
{
  public class InventoryPanel : MonoBehaviour, IInventoryObserver
  {
    /// <summary>
    /// PlayerPrefs key holding the tile/list choice as 1 for tiled or 0 for list.
    /// </summary>
    private const string TiledStatePersistenceKey = "tiled";

    [SerializeField]
    [TabGroup(
      "Active Item"
    )]
    private RectTransform _activeItemContainer;
    [SerializeField]
    [TabGroup(
      "Container"
    )]
    private ItemContainer _itemContainer;
    [SerializeField]
    [TabGroup(
      "References"
    )]
    private ItemButtonsPanel _itemButtonsPanel;
    [SerializeField]
    [TabGroup(
      "Button"
    )]
    private RectTransform _tileButton;
    [SerializeField]
    [TabGroup(
      "Button"
    )]
    private RectTransform _listButton;
    [SerializeField]
    [TabGroup(
      "Animation"
    )]
    private UIAnimationSequencer _uiAnimationSequencer;

    private SignalBus _signalBus;

    private IEquipmentController _equipmentController;
    private IInventoryController _inventoryController;
    private IGameItemController _gameItemController;
    private ISquadController _squadController;
    private ItemCollectionService _itemCollectionService;
    private IFTUEController _ftueController;

    private ICoroutineController _coroutineController;

    private ItemCard.Pool             _itemCardPool;
    private EquipmentView             _equipmentView;
    private ItemCard                 _activeItemCard;
    /// <summary>
    /// Category of the last load; UpdateInventory reloads it, and a load only replays the show
    /// animation when the category differs from it. Before any load it holds the enum's default
    /// value.
    /// </summary>
    private ItemCategory              _lastItemCategory;

    /// <summary>
    /// Cards currently spawned from _itemCardPool for the list; ClearItemCards returns each one to
    /// the pool before a new list is built.
    /// </summary>
    private readonly List<ItemCard> _itemCards = new List<ItemCard>();

    private Unit CurrentUnit => _equipmentView.CurrentUnit;
    public bool IsTiled
    {
      get { return _itemContainer.IsTiled; }
      set { _itemContainer.IsTiled = value; }
    }

    public ItemCard ActiveItemCard => _activeItemCard;

    public ItemContainer ItemContainer => _itemContainer;

    [Inject]
    public void Construct(
                   SignalBus               signalBus,
                   IEquipmentController    equipmentController,
                   IGameItemController     gameItemController,
                   ISquadController        squadController,
                   ICoroutineController    coroutineController,
                   ItemCard.Pool           itemCardPool,
                   IInventoryController    inventoryController,
                   ItemCollectionService   itemCollectionService,
                   IFTUEController         ftueController)
    {
      _signalBus        = signalBus;
      _inventoryController = inventoryController;
      _ftueController = ftueController;
      _equipmentController = equipmentController;
      _gameItemController          = gameItemController;
      _squadController          = squadController;
      _coroutineController = coroutineController;
      _itemCollectionService = itemCollectionService;
      _itemCardPool              = itemCardPool;
    }

    /// <summary>
    /// Both subscriptions made here stay active until Dispose; the EquipmentView stored here
    /// supplies CurrentUnit and CurrentUnitIndex for later loads.
    /// </summary>
    public void Initialize(EquipmentView equipmentView)
    {
      _inventoryController.Subscribe(this);

      _signalBus.Subscribe<ItemCardSelectedSignal>(OnItemCardSelectedSignalReceived);

      _equipmentView = equipmentView;
      _equipmentController.Reload();

      ClearItemCards();
      
      RetrieveTiledState();

      // Only the button for the mode not in use is shown. ChangeTiled then lays out the cards and
      // also writes the value back, so during a tutorial the stored choice becomes list.
      _tileButton.gameObject.SetActive(!IsTiled);
      _listButton.gameObject.SetActive(IsTiled);
      ChangeTiled(IsTiled);
    }
    
    public void Dispose()
    {
      _inventoryController.Unsubscribe(this);
      _signalBus.Unsubscribe<ItemCardSelectedSignal>(OnItemCardSelectedSignalReceived);
      ClearItemCards();
      ClearActiveItemCard();
    }

    public void Show()
    {
      gameObject.SetActive(true);
    }

    public void Hide()
    {
      ClearItemCards();
      ClearActiveItemCard();
      _uiAnimationSequencer.Stop();
      _uiAnimationSequencer.SetAllToFinalState();
      // Drops the animation groups of the cards just despawned, so the sequencer keeps none of
      // them.
      _uiAnimationSequencer.UIAnimationGroups = new List<UIAnimationGroup>();
      gameObject.SetActive(false);
    }

    public void LoadInventoryForCategory(ItemCategory category)
    {
      // Loads requested while the panel is hidden are ignored, including those from
      // UpdateInventory; the list is only rebuilt by a later call made while active.
      if(!gameObject.activeInHierarchy)
        return;
      
      _uiAnimationSequencer.Stop();

      _itemContainer.RestartScrollPosition();

      ClearItemCards();

      // Keyed by item, valued by the unit wearing it, or null when unequipped. Dictionary.Add
      // throws if an item appears in both the unequipped and the equipped lists.
      Dictionary<ItemData, Unit> allItemsDictionary = new Dictionary<ItemData, Unit>();

      _equipmentController.GetUnequippedItemsByCategory(category)
                          .OrderBy(x => x.GameItemData.StarRating)
                          .ThenBy(x => x.Level)
                          .ToList()
                          .ForEach(x => allItemsDictionary.Add(x, null));

      // OrderBy on a bool puts false first, so items worn by other units come before those worn by
      // CurrentUnit.
      _equipmentController.GetEquippedItemsByCategory(category)
                          .OrderBy(x => x.Value == CurrentUnit)
                          .ThenBy(x => x.Key.GameItemData.StarRating)
                          .ThenBy(x => x.Key.Level)
                          .ToList()
                          .ForEach(x => allItemsDictionary.Add(x.Key, x.Value));

      // ToList copies the entries before the Shard branch clears the dictionary. Reversing the
      // insertion order puts items worn by CurrentUnit first, then other equipped items, then
      // unequipped ones, each group from highest star rating and level down.
      IEnumerable<KeyValuePair<ItemData, Unit>> itemsList = allItemsDictionary.ToList().Reversed();

      if(category == ItemCategory.Shard)
      {
        allItemsDictionary.Clear();

        foreach(ItemData itemData in _inventoryController.Inventory.Items.Where(x => x.Category == ItemCategory.Pilot || x.Category == ItemCategory.Guard))
        {
          GSItem gsItemData = itemData.GameItemData;

          if(gsItemData.UnlockCost != null)
          {
            if(!(itemData.Unlocked ?? false))
            {
              allItemsDictionary.Add(itemData, null);
            }
          }
        }
      }

      // For Pilot and Guard the cards come only from the collection data, matched against the
      // dictionary of this category's items.
      if(category == ItemCategory.Pilot || category == ItemCategory.Guard)
      {
        PopulateCollectionItems(category, allItemsDictionary);
      }

      foreach(KeyValuePair<ItemData, Unit> item in itemsList)
      {
        bool isEquipped = item.Value != null;
        bool isItShardsContext = category == ItemCategory.Shard;

        // Outside the shard view, items whose Unlocked is explicitly false are left out; a null
        // Unlocked is kept.
        if (!isItShardsContext && item.Key.Unlocked is { } && item.Key.Unlocked == false)
        {
          continue;
        }

        //Special case: we want to display the inventory differently when it's Pilots/Guards
        if(category == ItemCategory.Pilot || category == ItemCategory.Guard)
        {
          // The loop ends at the first entry that passes the lock check, so Pilot and Guard lists
          // get no cards from this loop.
          break;
        }
        //Special case: we don't add equipped items in the list to chose from
        bool shouldSkipItem = false;
        // An item is left out when its EquipmentId matches one worn by the unit at the view's
        // CurrentUnitIndex; the break only leaves the inner loop, but the flag stays set.
        foreach(Unit unit in _squadController.CurrentSquad.Units)
        {
          foreach(ItemData? equippedItem in unit.GetItemDataEnumerator())
          {
            if(equippedItem.HasValue)
            {
              if(!string.IsNullOrEmpty(equippedItem.Value.EquipmentId))
              {
                if(equippedItem.Value.EquipmentId==item.Key.EquipmentId && unit.Index==_equipmentView.CurrentUnitIndex)
                {
                  shouldSkipItem = true;
                  break;
                }
              }
            }
          }
        }
        
        if (!shouldSkipItem)
        {
          // The card is tiled when IsTiled is set or when no EquipmentView is present, using
          // Unity's bool check on the object.
          ItemCard card = _itemCardPool.Spawn(new ItemCard.CreationParams(
                                                item.Key,
                                                _itemContainer.GetItemContainerRectTransform(item.Key),
                                                !_equipmentView || IsTiled,
                                                isItShardsContext
                                                  ? ItemCard.CreationParams.ContextType.InventoryPanel_Shard
                                                  : ItemCard.CreationParams.ContextType.InventoryPanel_List,
                                                isEquipped: isEquipped,
                                                equipmentView: _equipmentView));
          // Equipped items hide their amount.
          card.ToggleAmount(!isEquipped);

          if (_equipmentView)
          {
            if(_equipmentView.CurrentItemData != null)
            {
              card.DisplayComparedStats(_equipmentView.CurrentItemData.Value);
            }
          }
          
          _itemCards.Add(card);
        }
      }

      // Reloading the same category, as UpdateInventory does, rebuilds the cards without replaying
      // the show animation.
      if(_lastItemCategory != category)
      {
        BuildAnimationSequencer();
        _uiAnimationSequencer.SetAllToInitialState();
        _uiAnimationSequencer.Play(() => {});
      }

      _lastItemCategory = category;
      // Container size is configured by a coroutine once the cards have been parented.
      _coroutineController.RunCoroutine(_itemContainer.DelayedConfigureSize());
    }

    /// <summary>
    /// Adds a card for each Pilot or Guard collection entry from ItemCollectionService, using the
    /// ItemData found by Id among this category's equipped and unequipped items.
    /// </summary>
    private void PopulateCollectionItems(ItemCategory category, Dictionary<ItemData, Unit> allItemsDictionary)
    {
      // Unlocked entries sort before those whose Unlocked is false, then maxed ones come first,
      // then those whose shard count reaches the cost, with missing counts read as 0. For example,
      // 5 shards against a cost of 3 sorts before 2 against 3.
      foreach (var collectionItem in _itemCollectionService
             .GenerateCollectionItemData(category == ItemCategory.Pilot ? ECollectionTypeOfPanel.Panel_Pilot : ECollectionTypeOfPanel.Panel_Guard)
             .OrderBy(x => x.Item.Unlocked == false)
             .ThenBy(x => !x.IsMax)
             .ThenBy(x => x.Shard.Count.GetValueOrDefault() < x.Cost.Count.GetValueOrDefault()))
      {
        // FirstOrDefault on the pairs gives a default pair when no Id matches, so the key is then
        // the default ItemData.
        var itemDataFound = allItemsDictionary
          .FirstOrDefault(x => x.Key.Id == collectionItem.Item.Id)
          .Key;
        
        //Special case: we don't add equipped items in the list to chose from
        bool shouldSkipItem = false;
        // Same rule as in LoadInventoryForCategory: entries worn by the unit at CurrentUnitIndex
        // are left out.
        foreach(Unit unit in _squadController.CurrentSquad.Units)
        {
          foreach(ItemData? equippedItem in unit.GetItemDataEnumerator())
          {
            if(equippedItem.HasValue)
            {
              if(!string.IsNullOrEmpty(equippedItem.Value.EquipmentId))
              {
                if(equippedItem.Value.EquipmentId==itemDataFound.EquipmentId && unit.Index==_equipmentView.CurrentUnitIndex)
                {
                  shouldSkipItem = true;
                  break;
                }
              }
            }
          }
        }
        
        if (!shouldSkipItem)
        {
          // The unlocked flag passed to GetItemContainerRectTransform treats a null Unlocked as
          // locked; level and amount are hidden on these cards.
          var card = _itemCardPool.Spawn(new ItemCard.CreationParams(
                                   itemDataFound,
                                   _itemContainer.GetItemContainerRectTransform(itemDataFound, itemDataFound.Unlocked ?? false),
                                   !_equipmentView || IsTiled,
                                   ItemCard.CreationParams.ContextType.InventoryPanel_List,
                                   isEquipped: itemDataFound.IsEquipped(),
                                   equipmentView: _equipmentView));
          
          card.ToggleLevel(false);
          card.ToggleAmount(false);

          if (_equipmentView)
          {
            if(_equipmentView.CurrentItemData != null)
            {
              card.DisplayComparedStats(_equipmentView.CurrentItemData.Value);
            }
          }
          
          _itemCards.Add(card);
        }
      }
    }

    /// <summary>
    /// Replaces the active-item card with a new pooled card built from itemData, never tiled, and
    /// hands it to the buttons panel. When the view has a current item, the card shows stat deltas
    /// against it.
    /// </summary>
    public void PopulateActiveItemInCurrentItemContent(ItemData? itemData)
    {
      ClearActiveItemCard();
      _activeItemCard = _itemCardPool.Spawn(new ItemCard.CreationParams(
                                       itemData,
                                       _activeItemContainer,
                                       false,
                                       ItemCard.CreationParams.ContextType.InventoryPanel_SelectedItem,
                                       _equipmentView.CurrentItemCategory,
                                       false,
                                       false,
                                       false,
                                       false,
                                       equipmentView: _equipmentView));
      _activeItemCard.ToggleAmount(false);

      if(_equipmentView.CurrentItemData != null)
      {
        _activeItemCard.DisplayComparedStatsWithDeltaValue(_equipmentView.CurrentItemData.Value);
      }

      _itemButtonsPanel.SetItemCard(_activeItemCard);
    }

    public void ChangeTiled(bool isTiled)
    {
      IsTiled = isTiled;

      PersistTiledState();
      
      // Each card is moved to the container parent for its item and redrawn in the new mode; cards
      // without ItemData keep their parent.
      foreach(ItemCard itemCard in _itemCards)
      {
        if(itemCard.ItemData.HasValue)
        {
          itemCard.transform.SetParent(_itemContainer.GetItemContainerRectTransform(itemCard.ItemData.Value));
        }
        if(isTiled)
        {
          itemCard.ShowTiled();
        }
        else
        {
          itemCard.ShowList();
        }

        // SetParent keeps the world transform by default, which can change local scale, so the
        // scale is reset after reparenting.
        itemCard.transform.localScale = Vector3.one;
      }

      _coroutineController.RunCoroutine(_itemContainer.DelayedConfigureSize());
    }

    private void BuildAnimationSequencer()
    {
      // A fresh list filled in card order, so the sequencer animates the cards in the order they
      // are listed.
      _uiAnimationSequencer.UIAnimationGroups = new List<UIAnimationGroup>();

      foreach(ItemCard itemCard in _itemCards)
      {
        _uiAnimationSequencer.UIAnimationGroups.Add(itemCard.ShowAnimationGroup);
      }
    }

    private void ClearItemCards()
    {
      _itemCards.ForEach(x => _itemCardPool.Despawn(x));
      _itemCards.Clear();
    }

    private void ClearActiveItemCard()
    {
      if(_activeItemCard != null)
      {
        _itemCardPool.Despawn(_activeItemCard);
        _activeItemCard = null;
        // Passing null makes the buttons panel show disabled upgrade and collection buttons.
        _itemButtonsPanel.SetItemCard(_activeItemCard);
      }
    }

    private void OnItemCardSelectedSignalReceived(ItemCardSelectedSignal signal)
    {
      // The buttons panel is first given the active copy and then the selected list card, so its
      // actions run on the card that was clicked.
      PopulateActiveItemInCurrentItemContent(signal.ItemCard.ItemData);
      _itemButtonsPanel.SetItemCard(signal.ItemCard);
    }

    /// <summary>
    /// Inventory observer callback: the changed items are not read. The active card is dropped and
    /// the whole last category is reloaded.
    /// </summary>
    public void UpdateInventory(params ItemData[] changes)
    {
      _equipmentController.Reload();
      ClearActiveItemCard();
      LoadInventoryForCategory(_lastItemCategory);
    }

    private void RetrieveTiledState()
    {
      // During a tutorial list mode is forced and the stored key is not read.
      if (_ftueController.TutorialIsInProgress)
      {
        IsTiled = false;
      }
      else if (PlayerPrefs.HasKey(TiledStatePersistenceKey))
      {
        IsTiled = PlayerPrefs.GetInt(TiledStatePersistenceKey) == 1;
      }
      else
      {
        // With no stored value yet, the container's current mode is written as the starting
        // choice.
        PersistTiledState();
      }
    }
    
    private void PersistTiledState()
    {
      PlayerPrefs.SetInt(TiledStatePersistenceKey, IsTiled ? 1 : 0);
      // Save writes the preferences to disk right away rather than waiting for the application to
      // quit.
      PlayerPrefs.Save();
    }
  }
}
