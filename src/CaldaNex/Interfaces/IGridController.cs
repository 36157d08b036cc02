using System;
using CaldaNex.Data.Battle;

namespace CaldaNex.Interfaces
{
  /// <summary>
  /// Fetches the grid layout for a map id. The result arrives through the callback.
  /// </summary>
  public interface IGridController
  {
    void GetGridInfo(int mapId, Action<GridInfo> callback);
  }
}
