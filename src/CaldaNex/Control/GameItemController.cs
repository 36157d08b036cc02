/*
 * Keeps the list of game items that item lookups, localized names and shard crafting queries read,
 * and works out which grid tiles each pilot may occupy. Items come from the cloud sync game item
 * cache when it has entries, otherwise from a server request. Initialize registers cache watchers
 * first, so later cache changes rebuild the list and fire CloudSyncGameItemCollectionChanged. Base
 * stats and stat modifiers come from two further caches and are attached to items that already
 * exist. Pilot tile grids are built from each item's grid restrictions, and server responses are
 * stored per grid and pilot for later cached lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Data;
using CaldaNex.Data.Battle;
using CaldaNex.Data.Cloudsync;
using CaldaNex.Data.Common;
using CaldaNex.Data.Equipment;
using CaldaNex.Data.Responses;
using CaldaNex.Interfaces;
using CaldaNex.UI.Toaster;
using UnityEngine;
using Zenject;

namespace CaldaNex.Control
{
    public class GameItemController : IGameItemController, IGSInitialize
    {
        private readonly IDatabaseController _databaseController;
        private readonly ILocalizationController _localizationController;
        private readonly ICloudSyncController _cloudSyncController;
        private readonly GamesparksController _gamesparksController;

        private SignalBus _signalBus;
        
        public int Priority { get { return 0; } }
        public bool IsInitialized { get; private set; }
        public bool IsInitializing { get; private set; }
        public bool IsBlocking { get { return true; } }

        /// <summary>
        /// Maps grid ID to pilot ID to that pilot's tiles. It is filled only from server pilot
        /// position responses and read when a caller asks for cached data.
        /// </summary>
        private readonly Dictionary<int, Dictionary<int, TileInfo[]>> _cachedPilotPositions = new Dictionary<int, Dictionary<int, TileInfo[]>>();

        /// <summary>
        /// Replaced by a new list whenever the item cache or a server response is loaded, while
        /// stat updates write entries back into the current list by index.
        /// </summary>
        public List<GSItem> GameItems { get; set; }
        
        [Inject]
        public GameItemController(IDatabaseController databaseController, ILocalizationController localizationController,
            GamesparksController gamesparksController, ICloudSyncController cloudSyncController, SignalBus signalBus)
        {
            _cloudSyncController = cloudSyncController;
            _databaseController = databaseController;
            _localizationController = localizationController;
            _gamesparksController = gamesparksController;
            _signalBus = signalBus;

            GameItems = new List<GSItem>();
        }
        
        /// <summary>
        /// Runs once: the flags make repeat calls return early, even while a server request from an
        /// earlier call is still pending. Watchers are registered before the first load so that
        /// cache changes arriving afterwards rebuild the items.
        /// </summary>
        public void Initialize()
        {
            if (IsInitialized || IsInitializing)
                return;

            IsInitializing = true;
            
            _cloudSyncController.AddWatcher<GameItemsCache,SyncedGSItem>(OnCloudsyncChanged);
            _cloudSyncController.AddWatcher<BaseStatsStructuresCache, GSItem.Stats>(OnCloudsyncBaseStatsChanged);
            _cloudSyncController.AddWatcher<StatsModifiersCache,GSItem.Stats>(OnCloudsyncStatsModsChanged);

            GetAllGameItems();
        }
        
        /// <summary>
        /// Same steps as the parameterless Initialize, with the same once-only guard.
        /// </summary>
        public void Initialize(bool force)
        {
            if (IsInitialized || IsInitializing)
                return;

            IsInitializing = true;
            
            _cloudSyncController.AddWatcher<GameItemsCache,SyncedGSItem>(OnCloudsyncChanged);
            _cloudSyncController.AddWatcher<BaseStatsStructuresCache, GSItem.Stats>(OnCloudsyncBaseStatsChanged);
            _cloudSyncController.AddWatcher<StatsModifiersCache,GSItem.Stats>(OnCloudsyncStatsModsChanged);

            GetAllGameItems();
        }
        
        /// <summary>
        /// A null id yields an empty string; otherwise the item's NameID text is the translation
        /// key in the equipment name category.
        /// </summary>
        public string GetItemName(long? itemId)
        {
            if (itemId == null)
                return string.Empty;
            
            var item = this.GetItem(itemId);
            return _localizationController.GetTranslation(item.NameID.ToString(), "Equipment/Name", null);
        }

        public string GetItemDescription(long? itemId)
        {
            if (itemId == null)
                return string.Empty;
            
            var item = this.GetItem(itemId);
            // The description is looked up by the same NameID key, only in the description
            // category.
            return _localizationController.GetTranslation(item.NameID.ToString(), "Equipment/Desc", null);
        }
        
        public string GetItemCategory(long? itemId)
        {
            if (itemId == null)
                return string.Empty;

            var item = this.GetItem(itemId);
            // Unlike name and description, the category text is keyed by CategoryID.
            return _localizationController.GetTranslation(item.CategoryID.ToString(), "Common/Category/Name", null);
        }

        /// <summary>
        /// Linear search over GameItems. Items without an ItemID are skipped, so a null id never
        /// matches and the default is returned.
        /// </summary>
        public GSItem GetItem(long? itemId)
        {
            return GameItems
                .FirstOrDefault(i => i.ItemID != null && i.ItemID == itemId);
        }

        /// <summary>
        /// A null itemData gives a null Id, which never matches any item.
        /// </summary>
        public GSItem GetItem(ItemData? itemData)
        {
            return GameItems
                .FirstOrDefault(i => i.ItemID != null && i.ItemID == itemData?.Id);
        }

        public GSItem[] GetItemsRelatedToShard(long? itemId)
        {
            if (itemId == null)
                return null;

            var gameItems = new List<GSItem>();
            // Crafting entries whose cost is paid with the given shard item.
            var upgradeItems = _cloudSyncController.QueryCacheWhere<CraftingDetailsCache, CraftingDetails>(x =>
                x != null && x.cost.item.Id == itemId)
                .ToArray();

            // Adds entries marked as highest star rating that some matched upgrade leads to
            // through nextStarRatingID; they are found through that chain rather than by their own
            // cost.
            var unAssignedItems = _cloudSyncController.QueryCacheWhere<CraftingDetailsCache, CraftingDetails>(x => x.isHighestStarRating && upgradeItems.Any(y => y.nextStarRatingID == x.itemID))
                .ToArray();

            // Upgrade items come first in the result, then the highest-rating items, each in the
            // order the cache returned them.
            foreach (var item in upgradeItems)
            {
                gameItems.Add(GameItems.FirstOrDefault(x => x.ItemID == item.itemID));
            }

            foreach (var item in unAssignedItems)
            {
                gameItems.Add(GameItems.FirstOrDefault(x => x.ItemID == item.itemID));
            }

            
            return gameItems.ToArray();
        }

        /// <summary>
        /// Merges entries that share an Id. Repeated shards have their counts summed into the first
        /// entry, while a repeated non-shard stays as its own entry and reuses the first entry's
        /// GameItemData. For example, shard entries with counts 3 and 2 become one entry of count
        /// 5. First occurrences get GameItemData set on the input array itself, and the result is
        /// sorted by StarRating ascending, with ties keeping input order because OrderBy is stable.
        /// </summary>
        public ItemData[] CombineItemsAndShards(ItemData[] objItemsData)
        {
            List<ItemData> itemsData = new List<ItemData>();
            for(int i = 0; i < objItemsData.Length; i++)
            {
                var duplicate = itemsData.FindIndex(x => x.Id == objItemsData[i].Id);

                if (duplicate < 0)
                {
                    objItemsData[i].GameItemData = GetItem(objItemsData[i]);
                    itemsData.Add(objItemsData[i]);
                }
                else
                {
                    //catches shards
                    if (itemsData[duplicate].Category == ItemCategory.Shard)
                    {
                        // The first occurrence's category decides; the updated copy is stored back
                        // at the same index so the raised count is kept.
                        var shard = itemsData[duplicate];
                        shard.Count = shard.Count + objItemsData[i].Count;

                        itemsData[duplicate] = shard;
                    }
                    //catches upgraded items
                    else
                    {
                        objItemsData[i].GameItemData = itemsData[duplicate].GameItemData;
                        itemsData.Add(objItemsData[i]);
                    }
                }
            }

            return itemsData
                .OrderBy(x => x.GameItemData.StarRating)
                .ToArray();
        }

        /// <summary>
        /// An empty list answers null at once. Otherwise each pilot's grid is built locally from
        /// its item restrictions and the grids cache, keyed by the pilot ID as text. A pilot listed
        /// twice keeps the grid from its first entry, and the callback runs synchronously with that
        /// map.
        /// </summary>
        public void GetPilotPositions(List<PilotIdGridIdData> pilotIdGridIdDatas, Action<Dictionary<string, TileInfo[]>> callbackAction)
        {
            if (pilotIdGridIdDatas.Count == 0)
            {
                callbackAction(null);
                return;
            }

            Dictionary<string, TileInfo[]> cloudSyncData = new Dictionary<string, TileInfo[]>();
            //Request gridLocations from cloudSyncData
            //this cloudSyncData should contain grids for everything
            
            if (pilotIdGridIdDatas.Count > 0) //grids
            {
                foreach (var pilotGridData in pilotIdGridIdDatas)
                {
                    var tilePositionData = GetGrid(pilotGridData.pilotID, pilotGridData.gridID);
                    if (!cloudSyncData.ContainsKey("" + pilotGridData.pilotID))
                    {
                        cloudSyncData.Add("" + pilotGridData.pilotID, tilePositionData.tiles);
                    }
                }
            }
            else //no mech data or no grid
            {
                var tilePositionData = GetGrid(-1, pilotIdGridIdDatas.FirstOrDefault().gridID);
                cloudSyncData.Add("" + 1, tilePositionData.tiles);
            }
            if (cloudSyncData.Count > 0)
            {
                callbackAction?.Invoke(cloudSyncData);
                return;
            }
            
            // Server responses are handled by OnGetPilotPositions, which also fills the per-grid
            // cache.
            _gamesparksController.GetPilotPositions(
                delegate(GetGridForPilotResponse response) { this.OnGetPilotPositions(response, pilotIdGridIdDatas, callbackAction); },
                null,
                pilotIdGridIdDatas
            );
        }
        
        /// <summary>
        /// With useCache, grids are built locally for every pair and returned at once; each pilot
        /// ID must appear only once, as Dictionary.Add throws on a repeated key. Without useCache
        /// the check below fails on the first entry, so the call goes to the two-argument overload.
        /// </summary>
        public void GetPilotPositions(List<PilotIdGridIdData> pilotIdGridIdDatas, Action<Dictionary<string, TileInfo[]>> callbackAction, bool useCache)
        {
            if (pilotIdGridIdDatas.Count == 0)
            {
                callbackAction(null);
                return;
            }

            if (useCache)
            {
                var cloudSyncData = new Dictionary<string, TileInfo[]>();
                if (pilotIdGridIdDatas.Count > 0) //grids
                {
                    foreach (var pilotGridData in pilotIdGridIdDatas)
                    {
                        var tilePositionData = GetGrid(pilotGridData.pilotID, pilotGridData.gridID);
                        cloudSyncData.Add("" + pilotGridData.pilotID, tilePositionData.tiles);
                    }
                }
                if (cloudSyncData.Count > 0)
                {
                    callbackAction?.Invoke(cloudSyncData);
                    return;
                }
            }

            // Any pair missing from _cachedPilotPositions, or useCache being false, sends the
            // request on to the other overload.
            bool allIdsCached = true;
            foreach (var pilotIdGridIdData in pilotIdGridIdDatas)
            {
                if (!useCache || !IsPilotPositionsCached(pilotIdGridIdData.gridID, pilotIdGridIdData.pilotID))
                {
                    allIdsCached = false;
                    break;
                }
            }

            if (useCache && allIdsCached)
            {
                callbackAction(GetCachedData(pilotIdGridIdDatas));
                return;
            }
            GetPilotPositions(pilotIdGridIdDatas, callbackAction);
        }


        /// <summary>
        /// Merges every location dictionary in the response into one map, the first value for a key
        /// winning, then stores each requested pilot's tiles under its grid ID. Every requested
        /// pilot ID must be a key in the response, as the indexer throws otherwise.
        /// </summary>
        private void OnGetPilotPositions(GetGridForPilotResponse response, List<PilotIdGridIdData> pilotIdGridIdDatas, Action<Dictionary<string, TileInfo[]>> callbackAction)
        {
            Dictionary<string, TileInfo[]> tileData = new Dictionary<string, TileInfo[]>();

            foreach (var tilePositionData in response.validLocations)
            {
                foreach (var keyValuePair in tilePositionData)
                {
                    if (!tileData.ContainsKey(keyValuePair.Key))
                    {
                        tileData.Add(keyValuePair.Key, keyValuePair.Value);
                    }
                }
            }

            foreach (var pilotIdGridIdData in pilotIdGridIdDatas)
            {
                CachePilotPositions(pilotIdGridIdData.gridID, pilotIdGridIdData.pilotID, tileData[""+pilotIdGridIdData.pilotID]);
            }

            callbackAction?.Invoke(tileData);
        }

        /// <summary>
        /// Rebuilds the whole list, with stats, and notifies listeners only when the game item
        /// cache had entries.
        /// </summary>
        private void OnCloudsyncChanged()
        {
            Debug.Log("game items updated");
            if (this.BuildGameItemsFromCache())
                _signalBus.Fire<CloudSyncGameItemCollectionChanged>();
        }

        /// <summary>
        /// Returns false and leaves GameItems unchanged when the cache is empty. A true result does
        /// not depend on whether the stat rebuilds found changes, and stats are built after the
        /// list because they attach to the new items.
        /// </summary>
        private bool BuildGameItemsFromCache()
        {
            var caches = _cloudSyncController.QueryCacheWhere<GameItemsCache, SyncedGSItem>(x => x != null);
            var cacheEmpty = caches.IsNullOrEmpty();

            if (cacheEmpty)
                return false;
                
            Debug.Log("game items built");
            // Each synced entry goes through GSItem's explicit conversion.
            GameItems = caches
                .Select(x=> (GSItem)x).ToList();
            
            BuildBaseStatsFromCache();
            BuildStatModsFromCache();
            return true;
        }

        /// <summary>
        /// Stats attach to existing items, so nothing is done until items are loaded.
        /// </summary>
        private void OnCloudsyncBaseStatsChanged()
        {
            if (GameItems == null || GameItems.Count == 0)
                return;

            Debug.Log("base stats updated");
            if (this.BuildBaseStatsFromCache())
                _signalBus.Fire<CloudSyncGameItemCollectionChanged>();
        }

        /// <summary>
        /// Items whose BaseStatsID is null or negative keep their current BaseStats, since
        /// GetValueOrDefault turns null into -1. Other items get the cache entry with a matching
        /// statsStructureID, or the default when none matches, and the result is true when any
        /// item's stats differ from before.
        /// </summary>
        private bool BuildBaseStatsFromCache()
        {
            var hasStatsChanged = false;

            var caches = _cloudSyncController.QueryCacheWhere<BaseStatsStructuresCache, GSItem.Stats>(x => x != null);
            var cacheEmpty = caches.IsNullOrEmpty();

            if (cacheEmpty)
                return false;
            Debug.Log("base stats built");
            for (var i = 0; i < GameItems.Count; i++)
            {
                var gameItem = GameItems[i];
                if (gameItem.BaseStatsID.GetValueOrDefault(-1) >= 0)
                {
                    var baseStats = caches
                        .FirstOrDefault(x => x.statsStructureID == gameItem.BaseStatsID);
                    if (baseStats != gameItem.BaseStats)
                        hasStatsChanged = true;
                
                    gameItem.BaseStats = baseStats;
                    // Written back by index so the list holds the updated item.
                    GameItems[i] = gameItem;
                }
            }
            return hasStatsChanged;
        }
        
        /// <summary>
        /// Same early return as the base stats watcher, because modifiers need loaded items.
        /// </summary>
        private void OnCloudsyncStatsModsChanged()
        {
            if (GameItems.IsNullOrEmpty())
                return;
            
            Debug.Log("stat mods updated");

            if (this.BuildStatModsFromCache())
                _signalBus.Fire<CloudSyncGameItemCollectionChanged>();
        }

        /// <summary>
        /// Items without modifier IDs lose any modifiers they had. Items with IDs get every cached
        /// entry whose statsStructureID is in their list, in cache order rather than ID order: IDs
        /// [7, 3] with cache order 3, 7 give modifiers 3 then 7. Any item with IDs counts as a
        /// change even if its modifiers are unchanged.
        /// </summary>
        private bool BuildStatModsFromCache()
        {
            var hasStatsChanged = false;
            
            var caches = _cloudSyncController.QueryCacheWhere<StatsModifiersCache, GSItem.Stats>(x => x != null);
            var cacheEmpty = caches.IsNullOrEmpty();

            if (cacheEmpty)
                return false;

            Debug.Log("stats mods built");
            for (int i = 0; i < GameItems.Count; i++)
            {
                GSItem gameItem = GameItems[i];

                if (gameItem.StatsModifierIDs.IsNullOrEmpty())
                {
                    if (!gameItem.StatsModifiers.IsNullOrEmpty())
                    {
                        gameItem.StatsModifiers = null;
                        hasStatsChanged = true;
                    }
                }
                else
                {
                    gameItem.StatsModifiers =caches
                        .Where(x => gameItem.StatsModifierIDs
                            .Any(y => x.statsStructureID == y))
                        .ToList();
                
                    GameItems[i] = gameItem;
                    hasStatsChanged = true;
                }
            }
            return hasStatsChanged;
        }

        /// <summary>
        /// Tries the cache first and finishes synchronously when it has items; otherwise one of the
        /// two server callbacks ends initialization.
        /// </summary>
        public void GetAllGameItems()
        {
            if (this.BuildGameItemsFromCache())
            {
                IsInitializing = false;
                IsInitialized = true;
                return;
            }
            
            _gamesparksController.GetAllGameItems(
                GetAllGameItemsCallback,
                GetAllGameItemsCallback
            );
        }

        /// <summary>
        /// On a server error, initialization ends unfinished and a toaster shows the error. Both
        /// flags are cleared, so a later Initialize call can start over.
        /// </summary>
        private void GetAllGameItemsCallback(GSError error)
        {
            IsInitializing = false;
            IsInitialized = false;
            
            _signalBus.Fire(new Toaster.Signal(error));
        }

        /// <summary>
        /// Items are taken straight from the response; base stats and modifiers from the caches are
        /// not applied here.
        /// </summary>
        private void GetAllGameItemsCallback(GetAllItemsResponse response)
        {
            GameItems = response.itemDetails.ToList();

            IsInitializing = false;
            IsInitialized = true;
        }

        /// <summary>
        /// mapId receives the grid ID. The final assignment overwrites any existing entry, so the
        /// latest response wins.
        /// </summary>
        private void CachePilotPositions(int mapId, int pilotId, TileInfo[] tileInfos)
        {
            if (!_cachedPilotPositions.ContainsKey(mapId) || _cachedPilotPositions[mapId] == null)
            {
                _cachedPilotPositions[mapId] = new Dictionary<int, TileInfo[]>();
            }

            if (!_cachedPilotPositions[mapId].ContainsKey(pilotId) || _cachedPilotPositions[mapId][pilotId] == null)
            {
                _cachedPilotPositions[mapId][pilotId] = tileInfos;
            }

            _cachedPilotPositions[mapId][pilotId] = tileInfos;
        }

        /// <summary>
        /// Every pair must be cached beforehand, as checked by IsPilotPositionsCached, or the
        /// nested indexers throw. A pilot listed twice keeps the tiles of its last pair.
        /// </summary>
        private Dictionary<string, TileInfo[]> GetCachedData(List<PilotIdGridIdData> pilotIdGridIdDatas)
        {
            Dictionary<string, TileInfo[]> cloudSyncData = new Dictionary<string, TileInfo[]>();
            foreach (PilotIdGridIdData pilotIdGridIdData in pilotIdGridIdDatas)
            {
                cloudSyncData[""+pilotIdGridIdData.pilotID] = _cachedPilotPositions[pilotIdGridIdData.gridID][pilotIdGridIdData.pilotID];
            }
            return cloudSyncData;
        }

        /// <summary>
        /// A null inner map or a null tile array counts as not cached.
        /// </summary>
        private bool IsPilotPositionsCached(int mapId, int pilotId)
        {
            if (_cachedPilotPositions.ContainsKey(mapId)
                && _cachedPilotPositions[mapId] != null
                && _cachedPilotPositions[mapId].ContainsKey(pilotId)
                && _cachedPilotPositions[mapId][pilotId] != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds the pilot's allowed tiles. Every tile is first cleared, then each restriction of
        /// the pilot's item marks its tiles in order, so a later restriction overrides an earlier
        /// one on shared tiles. An item without restrictions behaves as ALL, and flags are set in
        /// place on the grid's TileInfo objects.
        /// </summary>
        private GridInfo GetGrid(long? pilotID, long gridID)
        {
            var gsItem = GetItem(pilotID);
            
            var gridRestrictions = new[] { "ALL" };

            if (gsItem.GridRestrictions != null)
            {
                gridRestrictions = gsItem.GridRestrictions;
            }
            
            //the cache is always loaded before we get here. no need to test it for null
            GridInfo gridInfo = gridID == -1 ? null : _cloudSyncController.QueryCache<GridsCache, GridInfo>(x => x.gridID == gridID);

            // A gridID of -1, or a grid not found in the cache, falls back to a 3 by 3 grid of
            // nine tiles.
            if (gridInfo == null)
            {
                gridInfo = new GridInfo();
                gridInfo.rowCount = 3;
                gridInfo.colCount = 3;
                gridInfo.tiles = new TileInfo[gridInfo.rowCount * gridInfo.colCount];
                var tilesList = new List<TileInfo>();
                for (int j = 0; j < gridInfo.rowCount; j++)
                {
                    for (int k = 0; k < gridInfo.colCount; k++)
                    {
                        tilesList.Add(new TileInfo() { col = j, isValid = true, row = k });
                    }
                }

                gridInfo.tiles = tilesList.ToArray();
            }
            var tiles = gridInfo.tiles;

            // Clearing first means a tile ends valid only if some restriction marks it.
            foreach (var tile in tiles)
            {
                tile.isValid = false;
            }
            
            for (int i = 0; i < gridRestrictions.Length; i++)
            {
                var restriction = gridRestrictions[i];
                var reverseOperation = false;
                // Any text after an underscore reverses the restriction, since Split never yields
                // null parts. For example, FIRSTROW_X clears the first row instead of marking it.
                if (restriction.Contains("_"))
                {
                    restriction = gridRestrictions[i].Split('_')[0];
                    reverseOperation = (gridRestrictions[i].Split('_')[1] != null);
                }
                
                switch (restriction)
                {
                    // On a 3 by 3 grid this touches the four tiles (0,0), (0,2), (2,0) and (2,2).
                    case "CORNERSONLY":
                        for (int j = 0; j < tiles.Length; j++)
                        {
                            var gridLocation = tiles[j];
                            if (gridLocation.row == 0 || gridLocation.row == (gridInfo.rowCount - 1))
                            {
                                if (gridLocation.col == 0 || gridLocation.col == (gridInfo.colCount - 1))
                                {
                                    CheckReverse(tiles[j], reverseOperation);
                                }
                            }
                        }

                        break;
                    case "FIRSTROW":
                        for (int j = 0; j < tiles.Length; j++)
                        {
                            if (tiles[j].row == 0)
                            {
                                CheckReverse(tiles[j], reverseOperation);
                            }
                        }

                        break;
                    // Marks rows strictly between the first and last, which is row 1 on a 3 by 3
                    // grid. It sets the flag directly, so neither a reverse suffix nor obstacles
                    // apply here.
                    case "INSIDEROW":
                        for (int j = 0; j < tiles.Length; j++)
                        {
                            var gridLocation =tiles[j];
                            if (gridLocation.row != (0) && gridLocation.row != (gridInfo.rowCount -1))
                            {
                                tiles[j].isValid = true;
                            }
                        }

                        break;
                    case "LASTROW":
                        for (int j = 0; j < tiles.Length; j++)
                        {
                            if (tiles[j].row == (gridInfo.rowCount - 1))
                            {
                                CheckReverse(tiles[j], reverseOperation);
                            }
                        }

                        break;
                    case "FIRSTCOLUMN":
                        for (int j = 0; j < tiles.Length; j++)
                        {
                            var gridLocation = tiles[j];
                            if (gridLocation.col == 0)
                            {
                                CheckReverse(tiles[j], reverseOperation);
                            }
                        }

                        break;
                    case "LASTCOLUMN":
                        for (int j = 0; j < tiles.Length; j++)
                        {
                            if (tiles[j].col == gridInfo.colCount - 1)
                            {
                                CheckReverse(tiles[j], reverseOperation);
                            }
                        }

                        break;
                    case "ALL":
                        for (int j = 0; j < tiles.Length; j++)
                        {
                            CheckReverse(tiles[j], reverseOperation);
                        }

                        break;
                }
            }

            return gridInfo;
        }

        /// <summary>
        /// Marks the tile valid, or invalid when reversed. A tile with an obstacle always ends
        /// invalid, whatever the restriction.
        /// </summary>
        private void CheckReverse(TileInfo gridLocation, bool reverseOperation)
        {
            if (!reverseOperation)
            {
                gridLocation.isValid = true;
            }
            else
            {
                gridLocation.isValid = false;
            }

            if (gridLocation.obstacleID.HasValue)
            {
                gridLocation.isValid = false; 
            }
        }
    }
}
