/*
 * Builds the entries for a pilot and guard collection panel, pairing each item with the shard item
 * and amount it needs next. Inventory items are filtered by panel type. Unlocked items take their
 * cost from cached crafting details, and locked items take their own unlock cost. Entries are
 * merged by cost id, so each shard cost appears only once.
 */
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Data.Cloudsync;
using CaldaNex.Data.Common;
using CaldaNex.Data.Equipment;
using CaldaNex.Data.Responses;
using CaldaNex.Interfaces;
using Zenject;

namespace CaldaNex.Control
{
    public sealed class ItemCollectionService
    {
        private IInventoryController _inventoryController;
        private ICloudSyncController _cloudSyncController;

        /// <summary>
        /// Counts entries not at max star rating whose owned shard amount covers the cost. For
        /// example, a cost of 10 counts with 12 shards owned but not with 9. The whole list is
        /// rebuilt on each read.
        /// </summary>
        public int ItemsThatCanUpgraded => GenerateCollectionItemData(ECollectionTypeOfPanel.Both)
            .Count(x => !x.IsMax && x.Cost.Count <= x.Shard.Count);

        [Inject]
        public ItemCollectionService(IInventoryController inventoryController, ICloudSyncController cloudSyncController)
        {
            _inventoryController = inventoryController;
            _cloudSyncController = cloudSyncController;
        }

        private void OnCollectionLoaded(GetUniqueItemsResponse obj)
        { }

        public List<CollectionItemData> GenerateCollectionItemData(ECollectionTypeOfPanel itemType)
        {
            var inventoryItems = _inventoryController.Inventory.Items;
            var tempList = new List<CollectionItemData>();
            var shardInInventory = _inventoryController.GetItemsByCategory(ItemCategory.Shard);
            var requiredShardCollection = _cloudSyncController.QueryCacheWhere<CraftingDetailsCache, CraftingDetails>(x => x != null);
            for (int i = 0; i < inventoryItems.Count; i++)
            {
                // Items outside the panel's categories are skipped with continue; the break only
                // leaves the switch.
                switch (itemType)
                {
                    case ECollectionTypeOfPanel.Guards:
                        if (inventoryItems[i].Category != ItemCategory.Guard)
                        {
                            continue;
                        }
                        break;
                    case ECollectionTypeOfPanel.Pilots:
                        if (inventoryItems[i].Category != ItemCategory.Pilot)
                        {
                            continue;
                        }
                        break;
                    case ECollectionTypeOfPanel.Both:
                        if (inventoryItems[i].Category != ItemCategory.Pilot && inventoryItems[i].Category != ItemCategory.Guard)
                        {
                            continue;
                        }
                        break;
                }
                var currItem = inventoryItems[i];
                // if unlocked, get cost and compare, else get cost to unlock and fill duplicates slot
                if (currItem.Unlocked == true)
                {
                    var requirement = GetShardRequirement(requiredShardCollection, currItem, out var isMax);
                    // Entries are keyed by cost item id, so items that upgrade with the same shard
                    // share one entry.
                    var compareIndex = tempList.FindIndex(x => requirement.Id == x.Cost.Id);

                    if (compareIndex < 0)
                    {
                        tempList.Add(new CollectionItemData
                        {
                            Cost = (ItemData)requirement,
                            Item = currItem,
                            Shard = shardInInventory.FirstOrDefault(x => x.Id == requirement.Id),
                            IsMax = isMax
                        });
                    }
                    else if (!(tempList[compareIndex].Item.GameItemData.StarRating > currItem.GameItemData.StarRating))
                    {
                        // The existing entry is replaced when its item's star rating is not higher
                        // than this one's, so on a tie the later item wins. Shard is left as it is
                        // because the same cost id finds the same shard.
                        tempList[compareIndex].Cost = (ItemData)requirement;
                        tempList[compareIndex].Item = currItem;
                        tempList[compareIndex].IsMax = isMax;
                    }
                }
                else
                {
                    CheckForUnlockCost(currItem, tempList, shardInInventory);
                }
            }
            // Sorted by star rating ascending, then locked before unlocked because false orders
            // first, then by shards owned minus cost. Among equal entries, the biggest shortfall
            // comes first.
            return tempList
                    .OrderBy(x => x.Item.GameItemData.StarRating)
                    .ThenBy(y => y.Item.Unlocked)
                    .ThenBy(x => x.Shard.Count - x.Cost.Count).ToList();
        }

        /// <summary>
        /// Matches crafting entries that either craft this item or lead to it. When the item's own
        /// entry is not top tier, its cost for the next upgrade is returned. Otherwise isMax
        /// becomes true and the cost of the first matching entry not at top tier is returned, such
        /// as the step whose nextStarRatingID is this item.
        /// </summary>
        private static CloudsyncItem GetShardRequirement(IList<CraftingDetails> collection, ItemData item, out bool isMax)
        {
            isMax = false;
            var query = collection.Where(x => x.itemID == item.Id || x.nextStarRatingID == item.Id);
            var crafting = query.FirstOrDefault(x => x.itemID == item.Id);
            isMax = crafting.isHighestStarRating;
            return !crafting.isHighestStarRating ? crafting.cost.item : query.FirstOrDefault(x=>!x.isHighestStarRating).cost.item;
        }

        /// <summary>
        /// Adds an entry for a locked item using its unlock cost, unless it has no unlock cost or
        /// another entry already uses that cost item. Returns true only when an entry is added.
        /// </summary>
        private static bool CheckForUnlockCost(ItemData item, List<CollectionItemData> itemsData, List<ItemData> inventoryShards)
        {
            if (item.GameItemData.UnlockCost != null)
            {
                var compareIndex = itemsData.FindIndex(x => (long?)x.Cost.Id == item.GameItemData.UnlockCost.itemID);
                if (compareIndex < 0)
                {
                    itemsData.Add(new CollectionItemData
                    {
                        Cost = ItemData.Create(item.GameItemData.UnlockCost),
                        Item = item,
                        Shard = inventoryShards.FirstOrDefault(x => x.Id == item.GameItemData.UnlockCost.itemID),
                        IsMax = false
                    });
                    return true;
                }
            }

            return false;
        }
    }
}
