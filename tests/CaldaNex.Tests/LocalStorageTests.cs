/*
 * Points Application.persistentDataPath at a fresh temp folder for each test, then checks the
 * string encryptor and the collection cache stored there. The constructor swaps the path, and
 * Dispose restores it and deletes the folder. Because the path is global state, the class joins a
 * collection that does not run in parallel with others.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CaldaNex.Data.Cloudsync;
using CaldaNex.Data.Equipment;
using CaldaNex.Extensions;
using UnityEngine;
using Xunit;

namespace CaldaNex.Tests
{
    /// <summary>
    /// The local caches and saved credentials: encrypted text in files under the player's data
    /// folder, read back as written.
    /// </summary>
    [Collection("PersistentDataPath")]
    public class LocalStorageTests : IDisposable
    {
        private readonly string _previousPath;
        private readonly string _folder;

        public LocalStorageTests()
        {
            _previousPath = Application.persistentDataPath;
            _folder = Path.Combine(Path.GetTempPath(), "caldanex-tests-" + Guid.NewGuid().ToString("N"));
            // Set before each test body runs, so every cache file the code under test writes lands
            // in this folder.
            Application.persistentDataPath = _folder;
        }

        public void Dispose()
        {
            Application.persistentDataPath = _previousPath;
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }

        [Fact]
        public void EncryptorRoundTripsAndHidesTheText()
        {
            const string text = "{\"user@example.com\":\"pässwörd\"}";

            var first = Encryptor.EncryptString(text);
            var second = Encryptor.EncryptString(text);

            Assert.Equal(text, Encryptor.DecryptString(first));
            Assert.DoesNotContain("user@example.com", first);
            // Two encryptions of the same text differ, so the output is not deterministic, yet
            // both decrypt to the original.
            Assert.NotEqual(first, second);
            // Input the encryptor did not produce must fail with an exception rather than decrypt
            // to text.
            Assert.ThrowsAny<Exception>(() => Encryptor.DecryptString(Convert.ToBase64String(new byte[40])));
        }

        [Fact]
        public void ASyncedCollectionSurvivesARestartThroughItsEncryptedCache()
        {
            var service = new CollectionService();
            // Update turns the sync status into the GameItems collection, at version 3 with one
            // added document, and writes it to cache_GameItems.dat.
            service.Update(new SyncStatusGameItems
            {
                metaCollection = "GameItems",
                currentVersion = 3,
                docs = new SyncDocs<SyncedGSItem>
                {
                    docsAdded = new List<SyncedGSItem> { new SyncedGSItem { _id = new ID { oid = "item-oid-1" }, ItemID = 7 } },
                    docsUpdated = new List<SyncedGSItem>(),
                    docsDeleted = new List<string>()
                }
            });

            var file = File.ReadAllText(Path.Combine(_folder, "cache_GameItems.dat"));
            Assert.DoesNotContain("item-oid-1", file);

            // A new service has only the file to go on, so version 3 and item 7 below come from
            // disk.
            var restarted = new CollectionService();
            var cache = (GameItemsCache)restarted.GetCollection("GameItems");

            Assert.Contains("GameItems", restarted.CachedCollections);
            Assert.Equal(3, cache.currentVersion);
            Assert.Equal(7, cache.QueryFirst(x => x._id.oid == "item-oid-1").ItemID);
        }

        [Fact]
        public void ResetCacheForgetsEveryCollectionAndItsFile()
        {
            var service = new CollectionService();
            service.Update(new SyncStatusGameItems
            {
                metaCollection = "GameItems",
                currentVersion = 1,
                docs = new SyncDocs<SyncedGSItem>
                {
                    docsAdded = new List<SyncedGSItem> { new SyncedGSItem { _id = new ID { oid = "b" } } },
                    docsUpdated = new List<SyncedGSItem>(),
                    docsDeleted = new List<string>()
                }
            });

            // A fresh service afterwards finds nothing, so ResetCache has to clear both the
            // in-memory list and the file.
            service.ResetCache();

            Assert.Empty(new CollectionService().CachedCollections);
            Assert.False(File.Exists(Path.Combine(_folder, "cache_GameItems.dat")));
        }
    }

    /// <summary>
    /// DisableParallelization keeps this collection from running at the same time as any other,
    /// since they could share the redirected path.
    /// </summary>
    [CollectionDefinition("PersistentDataPath", DisableParallelization = true)]
    public class PersistentDataPathCollection
    {
    }
}
