/*
 * Resolves grid info for a map id: a synchronous cloud sync cache lookup answers first, and only
 * on a miss is the Gamesparks controller asked, with the same callback receiving the result either
 * way.
 */
using System;
using CaldaNex.Control;
using CaldaNex.Data.Battle;
using CaldaNex.Data.Cloudsync;
using CaldaNex.Data.Responses;
using CaldaNex.Interfaces;
using Zenject;

namespace CaldaNex.Control
{
    public class GridController : IGridController
    {
        private readonly ICloudSyncController _cloudSyncController;
        private readonly GamesparksController _gamesparksController;

        [Inject]
        public GridController(ICloudSyncController cloudSyncController, GamesparksController gamesparksController)
        {
            _cloudSyncController = cloudSyncController;
            _gamesparksController = gamesparksController;
        }

        /// <summary>
        /// Check the cloudsync cache to see if we have the info - this is a synchronous call
        /// If we dont, retrieve it from gamesparks
        /// </summary>
        public void GetGridInfo(int mapId, Action<GridInfo> callback)
        {
            // The cache entry is matched on its gridID against the requested map id; a null result
            // counts as a miss.
            var fromCache = _cloudSyncController.QueryCache<GridsCache, GridInfo>(x => x.gridID == mapId);
            if (fromCache != null)
            {
                if (callback != null) callback(fromCache);
                return;
            }

            // With no Gamesparks controller the request is skipped, so on a cache miss the
            // callback is never invoked; otherwise only response.Grid is passed on.
            _gamesparksController?.GetGridInfo(response =>
                {
                    if (callback != null) callback(response.Grid);
                },
                null, mapId);
        }
    }
}
