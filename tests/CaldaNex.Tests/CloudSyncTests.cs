/*
 * Launches the game against a RecordedServer and inspects the SYNC_METAS requests it sends. This
 * shows whether each collection is fetched in full, resynced from a cached version or read from
 * cache alone. CachedGrids writes a Grids cache through CollectionService into a fresh data folder
 * before a Game starts, so a launch sees it as left by an earlier run.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CaldaNex.Data.Battle;
using CaldaNex.Data.Cloudsync;
using CaldaNex.Interfaces;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

namespace CaldaNex.Tests
{
    /// <summary>
    /// The static collections synced against the versions the server lists, kept in
    /// encrypted cache files and read from them on the next launch.
    /// </summary>
    public class CloudSyncTests
    {
        /// <summary>
        /// Takes the container of the first root object in the "Static" scene that carries a
        /// SceneContext.
        /// </summary>
        private static DiContainer Container()
        {
            return SceneManager.GetSceneByName("Static").GetRootGameObjects()
                .Select(g => g.GetComponent<SceneContext>()).First(c => c != null).Container;
        }

        /// <summary>
        /// Returns null when the request lists no meta entry for that collection.
        /// </summary>
        private static JToken Meta(JObject request, string collection)
        {
            return request["meta"].FirstOrDefault(m => (string)m["collectionName"] == collection);
        }

        [Fact]
        public void FirstLaunchFetchesTheCollectionsAndTheNextReadsThemFromTheCache()
        {
            using (var server = new RecordedServer())
            {
                var first = new Game();
                Assert.True(first.WaitFor(States.Lounge));
                // SourceDetails's cache file appearing is the signal that the first sync has
                // finished writing.
                Assert.True(Engine.RunUntil(() => File.Exists(Path.Combine(first.Data, "cache_SourceDetails.dat")), 600));

                JObject sync = Assert.Single(server.Sent("SYNC_METAS"));
                // With no cache, Grids reports localVersion -1. SourceDetails is sent with
                // forceSync set.
                Assert.Equal(-1, (long)Meta(sync, "Grids")["localVersion"]);
                Assert.True((bool)Meta(sync, "SourceDetails")["forceSync"]);
                Assert.Single(server.Sent("GET_SYNCLOG_LIST"));

                // Clears the recorded requests so that the second launch's requests are counted on
                // their own.
                server.Requests.Clear();
                var again = new Game(first.Data);
                Assert.True(again.WaitFor(States.Lounge));

                // On the second launch no SYNC_METAS request is sent at all, yet the sync log list
                // is still requested.
                Assert.Empty(server.Sent("SYNC_METAS"));
                Assert.Single(server.Sent("GET_SYNCLOG_LIST"));
                // Grid 0 comes back from the cached collection with the rowCount of 3 fetched on
                // the first launch.
                GridInfo grid = Container().Resolve<ICloudSyncController>().QueryCache<GridsCache, GridInfo>(g => g.gridID == 0);
                Assert.Equal(3, grid.rowCount);
            }
        }

        /// <summary>A data folder holding a cached Grids collection at the given version, as a launch leaves it.</summary>
        private static string CachedGrids(long version)
        {
            string data = Path.Combine(Path.GetTempPath(), "caldanex-test-" + System.Guid.NewGuid().ToString("N"));
            // Points persistentDataPath at the new folder, so that CollectionService writes its
            // cache file there.
            Application.persistentDataPath = data;
            new CollectionService().Update(new SyncStatusGridInfo
            {
                metaCollection = "Grids",
                currentVersion = version,
                docs = new SyncDocs<GridInfo>
                {
                    docsAdded = new List<GridInfo> { new GridInfo { _id = new ID { oid = "grid_0" }, rowCount = 3 } },
                    docsUpdated = new List<GridInfo>(),
                    docsDeleted = new List<string>()
                }
            });
            return data;
        }

        [Fact]
        public void ANewerServerVersionResyncsFromTheCachedVersion()
        {
            // The authentication answer lists Grids at version 2, while the cache holds version 1.
            using (var server = new RecordedServer(("authentication", a => a["metaList"]["Grids"] = 2)))
            {
                var game = new Game(CachedGrids(1));
                Assert.True(Engine.RunUntil(() => server.Sent("SYNC_METAS").Count > 0, 300));

                JObject sync = server.Sent("SYNC_METAS")[0];
                // A cached but older collection is resynced from its version (1) without
                // forceSync. SourceDetails, with no cache file, still starts from -1.
                Assert.Equal(1, (long)Meta(sync, "Grids")["localVersion"]);
                Assert.False((bool)Meta(sync, "Grids")["forceSync"]);
                Assert.Equal(-1, (long)Meta(sync, "SourceDetails")["localVersion"]);
            }
        }

        [Fact]
        public void AnUnreadableCacheFileIsDroppedAndItsCollectionFetchedAgain()
        {
            using (var server = new RecordedServer())
            {
                string data = CachedGrids(1);
                string grids = Path.Combine(data, "cache_Grids.dat");
                // Overwrites the cache file with plain text so it can no longer be read back.
                File.WriteAllText(grids, "not what the Encryptor wrote");

                var game = new Game(data);
                Assert.True(Engine.RunUntil(() => server.Sent("SYNC_METAS").Count > 0, 300));

                JObject sync = server.Sent("SYNC_METAS")[0];
                // The unreadable cache counts as absent: Grids goes out as -1 with forceSync set.
                Assert.Equal(-1, (long)Meta(sync, "Grids")["localVersion"]);
                Assert.True((bool)Meta(sync, "Grids")["forceSync"]);
                // The refetched Grids collection is written to cache again, at version 1.
                Assert.True(Engine.RunUntil(() => new CollectionService().GetCollection("Grids").currentVersion == 1, 300));
            }
        }
    }
}
