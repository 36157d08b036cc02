/*
 * Game item catalogue contract: GSItem lookups by id or ItemData, names, descriptions and
 * categories, shard relations, and pilot grid positions. It extends IGSInitialize.
 */
using System;
using System.Collections.Generic;
using CaldaNex.Data.Common;
using CaldaNex.Data.Equipment;

namespace CaldaNex.Interfaces
{
  public interface IGameItemController : IGSInitialize
  {
    List<GSItem> GameItems { get; set; }

    /// <summary>
    /// Ids are long?, so callers can pass a missing id.
    /// </summary>
    string GetItemName(long? itemId);

    string GetItemDescription(long? itemId);

    string GetItemCategory(long? itemId);
    GSItem GetItem(ItemData? itemData);

    GSItem GetItem(long? itemId);
    
    GSItem[] GetItemsRelatedToShard(long? itemId);

    ItemData[] CombineItemsAndShards(ItemData[] objItemsData);
    
    /// <summary>
    /// Positions come back through a callback as a dictionary keyed by string; the second overload
    /// adds a useCache flag.
    /// </summary>
    void GetPilotPositions(List<PilotIdGridIdData> pilotIdGridIdDatas
      , Action<Dictionary<string, Data.Battle.TileInfo[]>> callbackAction);

    void GetPilotPositions(List<PilotIdGridIdData> pilotIdGridIdDatas
      , Action<Dictionary<string, Data.Battle.TileInfo[]>> callbackAction
      , bool useCache);
  }
}
