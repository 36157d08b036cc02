/*
 * Leaderboard contract: arena spots, current position, filling a RectTransform with spots, and
 * fetching the top 25 and opponents by callback.
 */
using System;
using System.Collections.Generic;
using CaldaNex.Data.Leaderboard;
using UnityEngine;

namespace CaldaNex.Interfaces
{
  public interface ILeaderboardController
  {
    int NumOfSpots { get; set; }
    List<ArenaSpot> Spots { get; set; }
    Position CurrentPosition { get; }

    void PopulateSpotList(RectTransform container);

    void RefreshTop25(Action<List<Position>, bool> onSuccess);

    void GetOpponents(Action<Position[], bool> onSuccess);
  }
}
