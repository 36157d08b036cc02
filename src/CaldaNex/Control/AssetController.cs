/*
 * Loads and caches Unity asset bundles stored under the persistent data path and hands out scenes,
 * sprites, prefabs, audio clips and generic assets from them. Synchronous getters go through
 * GetAssetBundle, which reads a bundle from disk on first use and keeps it in a name-keyed
 * dictionary. Coroutine paths go through LoadBundle, which uses an in-progress list to keep
 * concurrent requests from loading the same bundle twice. When a loaded bundle carries an
 * AssetBundleManifest, that manifest is kept and used to start loads of each later bundle's
 * dependencies. Sprites are cloned once per sheet and cached by name, and sprite atlases requested
 * at runtime are served from Resources.
 */
using AssetBundles;
using CaldaNex.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using Zenject;

namespace CaldaNex.Control
{
    public class AssetController : IAssetController, IInitializable
    {
        /// <summary>
        /// Folder that bundle files live in; a bundle named "battlefields" is read from
        /// persistentDataPath + "/Assets/battlefields.File".
        /// </summary>
        private readonly string _pathToBundles;
        private readonly IDownloadController _downloadController;
        private readonly IDatabaseController _databaseController;
        /// <summary>
        /// Cache of loaded bundles keyed by bundle name, shared by the coroutine and synchronous
        /// load paths and cleared per entry when an asset lookup in that bundle fails.
        /// </summary>
        private readonly Dictionary<string, AssetBundle> _bundles;
        private readonly SignalBus _signalBus;
        /// <summary>
        /// Sprite clones keyed by sprite name, filled a whole sheet at a time by GetSprite.
        /// </summary>
        private Dictionary<string, Sprite> _sprites;
        private ICoroutineController _coroutineHelper;
        private bool allGuardsLoaded;
        /// <summary>
        /// Consulted first by GetGameObject, keyed by asset name; a hit skips any bundle access.
        /// </summary>
        private readonly Dictionary<string, GameObject> _guards;
        /// <summary>
        /// Names of bundles LoadBundle is reading right now, so a second request waits for the
        /// first instead of opening the same file twice.
        /// </summary>
        private readonly List<string> _loadingInProgress;
        private const string platform = "manifest";
        /// <summary>
        /// First AssetBundleManifest found in a loaded bundle; once set, LoadBundle uses it to load
        /// dependencies.
        /// </summary>
        private AssetBundleManifest _primaryAssetBundleManifest;

        [Inject]
        public AssetController(SignalBus signalBus, IDownloadController aDownloadController, ICoroutineController coroutineHelper, IDatabaseController databaseController)
        {
            _signalBus = signalBus;
            _databaseController = databaseController;
            _guards = new Dictionary<string, GameObject>();
            _pathToBundles = Application.persistentDataPath + "/Assets/";
            _coroutineHelper = coroutineHelper;
            _bundles = new Dictionary<string, AssetBundle>();
            _sprites = new Dictionary<string, Sprite>();
            _downloadController = aDownloadController;
            _loadingInProgress = new List<string>();
            // Unity raises this event for atlases that are not bound at build time; the handler
            // below supplies them from Resources.
            SpriteAtlasManager.atlasRequested += SpriteAtlasManager_atlasRequested;
            // Starts the AssetBundleManager manifest load, which the generic GetAsset<T> at the
            // end of the class depends on; a null request means there is nothing to run.
            AssetBundleLoadManifestOperation request = AssetBundleManager.Initialize();
            if (request != null)
            {
                _coroutineHelper.RunCoroutine(request);
            }
        }

        /// <summary>
        /// Resolves a late-bound atlas by tag from Resources/Sheets, so tag "UI" loads "Sheets/UI";
        /// the callback is invoked even if the load returns null.
        /// </summary>
        private void SpriteAtlasManager_atlasRequested(string tag, Action<SpriteAtlas> action)
        {
            SpriteAtlas atlas = Resources.Load<SpriteAtlas>("Sheets/" + tag);
            action(atlas);
        }

        public IEnumerator LoadLevelAsync(string levelName, bool isAdditive)
        {
            // The scene's bundle has to be loaded before SceneManager can find the scene, so this
            // waits for the "battlefields" bundle to finish first.
            yield return _coroutineHelper.RunAndGetCoroutine(LoadBundle("battlefields", false));
            AsyncOperation request = SceneManager.LoadSceneAsync(levelName, LoadSceneMode.Additive);
            if (request == null)
                yield break;
            // With activation held back, Unity stops the load at progress 0.9; the loop then
            // releases activation once that point is reached so the scene can finish.
            request.allowSceneActivation = false;
            while (!request.isDone)
            {
                if (request.progress >= 0.9f)
                    if (!request.allowSceneActivation)
                        request.allowSceneActivation = true;
                yield return new WaitForEndOfFrame();
            }
        }

        private IEnumerator LoadBundle(string bundleName, bool isScene = false)
        {
            // Already-cached bundles are yielded right away; yielding the bundle object lets a
            // caller that steps this enumerator by hand read it from Current.
            if (_bundles.ContainsKey(bundleName))
            {
                yield return _bundles[bundleName];
                yield break;
            }
            // Another request is loading this bundle; poll once per frame until it lands in the
            // cache, then hand back that instance.
            while (_loadingInProgress.Contains(bundleName))
            {
                if (_bundles.ContainsKey(bundleName))
                {
                    yield return _bundles[bundleName];
                    yield break;
                }
                yield return new WaitForEndOfFrame();
            }
            _loadingInProgress.Add(bundleName);

            string extension = ".File";
            AssetBundle bundle = null;

            // Bundles are stored as "<name>.File" files under the persistent path.
            var bundleRequest = AssetBundle.LoadFromFileAsync(_pathToBundles + bundleName + extension);
            while (!bundleRequest.isDone)
            {
                yield return new WaitForEndOfFrame();
            }
            bundle = bundleRequest.assetBundle;
            if (bundle == null)
            {
                // Removing the name from the in-progress list lets a later request try again;
                // ending without yielding a bundle is how callers learn the load failed.
                _loadingInProgress.Remove(bundleName);
                if (!System.IO.File.Exists(_pathToBundles + bundleName + extension))
                {
                    Debug.LogError("Could not load asset bundle " + bundleName + " because it does not exist!");
                    yield break;
                }
                Debug.LogError("Error getting asset bundle! Attempting to download again...");
                yield break;
            }
            // load manifest so we can load the dependencies
            if (bundle.Contains("AssetBundleManifest") && !_primaryAssetBundleManifest)
            {
                _primaryAssetBundleManifest = bundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
                var bundleNames = _primaryAssetBundleManifest.GetAllAssetBundles();
                foreach (var listedBundleName in bundleNames)
                {
                    var c = _primaryAssetBundleManifest.GetAllDependencies(listedBundleName);
                    foreach (var item in c)
                    {
                    
                    }
                }
            }
            // Guards against a duplicate key if another path cached the same bundle while this
            // load was in flight.
            if (!_bundles.ContainsKey(bundleName))
            {
                _bundles.Add(bundleName, bundle);
            }
            if (_primaryAssetBundleManifest != null)
            {
                //get all bundles
                var bundleNames = _primaryAssetBundleManifest.GetAllAssetBundles();
                foreach (var listedBundleName in bundleNames)
                {
                    //get the asset bundle that needed to load
                    if (listedBundleName != bundleName)
                        continue;
                    //load all dependencies for it
                    var deps = _primaryAssetBundleManifest.GetAllDependencies(listedBundleName);
                    foreach (var dep in deps)
                    {
                        //load each one, making sure the bundle isn't already loaded
                        _coroutineHelper.RunAndGetCoroutine(LoadBundle(dep));
                    }
                }
            }

            // Cleared only after the bundle is cached, so waiting requests find it in the
            // dictionary as soon as they stop waiting.
            _loadingInProgress.Remove(bundleName);
            yield return bundle;
            yield return new WaitForEndOfFrame();
        }

        /// <summary>
        /// Maps a currency to its icon in the "Interface" bundle; for tickets the table number is
        /// appended, so table 3 gives "icon_Ticket03" and table 12 gives "icon_Ticket012". A
        /// currency with no case leaves the name empty and returns null.
        /// </summary>
        public Sprite GetCurrencyIcon(Currencies ignCurrency, int table = 0)
        {
            var iconToFind = string.Empty;
            switch (ignCurrency)
            {
                case Currencies.Sparks:
                    iconToFind = "icon_premium_currency";
                    break;
                case Currencies.Credits:
                    iconToFind = "icon_normal_currency";
                    break;
                case Currencies.Upgradepoints:
                    iconToFind = "icon_spareparts_currency";
                    break;
                case Currencies.Timer:
                    iconToFind = "icon_btn_clock";
                    break;
                case Currencies.Ticket:
                    iconToFind = "icon_Ticket0" + table;
                    break;
            }
            if (string.IsNullOrWhiteSpace(iconToFind))
                return null;
            return GetSprite(iconToFind, "Interface", Assets.Scripts.Control.PerformanceSelectorController.Atlas);
        }

        /// <summary>
        /// Synchronous counterpart of LoadBundle used by the sprite, prefab and audio getters; it
        /// returns the cached bundle if present and otherwise reads it from disk and caches it.
        /// </summary>
        public AssetBundle GetAssetBundle(string aBundleName, bool aAsync)
        {
            if (IsBundleLoaded(aBundleName))
            {
                return _bundles[aBundleName];
            }

            string extension = ".File";
            AssetBundle bundle = null;

            if (aAsync)
            {
                // Reading assetBundle from a request that has not finished makes Unity complete
                // the load synchronously, so this path also blocks until the bundle is available.
                bundle = AssetBundle.LoadFromFileAsync(_pathToBundles + aBundleName + extension).assetBundle;
            }
            else
            {
                bundle = AssetBundle.LoadFromFile(_pathToBundles + aBundleName + extension);
            }
            if (bundle == null)
            {
                // Distinguishes a missing file from a file Unity could not open; both cases return
                // null and cache nothing.
                if (!System.IO.File.Exists(_pathToBundles + aBundleName + extension))
                {
                    Debug.LogError("Could not load asset bundle " + aBundleName + " because it does not exist!");
                    return null;
                }
                Debug.LogError("Error getting asset bundle! Attempting to download again...");
                return null;
            }
            if (!_bundles.ContainsKey(aBundleName))
            {
                _bundles.Add(aBundleName, bundle);
            }
            return bundle;
        }

        public bool IsBundleLoaded(string bundleName)
        {
            return _bundles.ContainsKey(bundleName);
        }

        /// <summary>
        /// Looks only in bundles already cached and never loads one, so it returns null until some
        /// other path has loaded the bundle.
        /// </summary>
        public UnityEngine.Object GetAssetFromBundle(string bundleName, string assetName)
        {
            if (!IsBundleLoaded(bundleName))
            {
                return null;
            }
            return _bundles[bundleName].LoadAsset(assetName);
        }

        /// <summary>
        /// Fire-and-forget load; the callback runs only on success and is never invoked when the
        /// bundle or asset is missing.
        /// </summary>
        public void GetAsset<T>(string asset, string bundle, Action<T> onLoadComplete) where T : UnityEngine.Object
        {
            _coroutineHelper.RunCoroutine(GetAssetCoroutine(bundle, asset, onLoadComplete));
        }

        private IEnumerator GetAssetCoroutine<T>(string bundle, string asset, Action<T> onLoadComplete) where T : UnityEngine.Object
        {
            var bundleRequest = LoadBundle(bundle, true);
            AssetBundle loadedBundle = null;
            // LoadBundle is driven by hand here, so its own waits do not pause; each of its steps
            // costs one frame of this coroutine instead, and the last AssetBundle it yields is
            // kept.
            while (bundleRequest.MoveNext())
            {
                if (bundleRequest.Current is AssetBundle)
                    loadedBundle = bundleRequest.Current as AssetBundle;
                yield return new WaitForEndOfFrame();
            }
            if (loadedBundle == null)
                yield break;
            if (!loadedBundle.Contains(asset))
                yield break;
            var loadingAssetRequest = loadedBundle.LoadAssetWithSubAssetsAsync<T>(asset);
            while (!loadingAssetRequest.isDone)
            {
                yield return new WaitForEndOfFrame();
            }
            // The asset is cast to T, so a match of another type reaches the callback as null.
            onLoadComplete(loadingAssetRequest.asset as T);
        }

        /// <summary>
        /// Same steps as the overload above, but yields the loaded asset as its final Current value
        /// for a caller stepping the enumerator.
        /// </summary>
        private IEnumerator GetAssetCoroutine<T>(string bundle, string asset) where T : UnityEngine.Object
        {
            var bundleRequest = LoadBundle(bundle, true);
            AssetBundle loadedBundle = null;
            while (bundleRequest.MoveNext())
            {
                if (bundleRequest.Current is AssetBundle)
                    loadedBundle = bundleRequest.Current as AssetBundle;
                yield return new WaitForEndOfFrame();
            }
            if (loadedBundle == null)
                yield break;
            if (!loadedBundle.Contains(asset))
                yield break;
            var loadingAssetRequest = loadedBundle.LoadAssetWithSubAssetsAsync<T>(asset);
            while (!loadingAssetRequest.isDone)
            {
                yield return new WaitForEndOfFrame();
            }
            yield return loadingAssetRequest.asset as T;
        }

        /// <summary>
        /// Returns a cached clone if present; otherwise loads the whole sheet from the bundle,
        /// clones and caches every sprite in it by name, and returns the one whose name matches.
        /// </summary>
        public Sprite GetSprite(string assetName, string bundleName, string aSheetName)
        {
            Sprite sprite;
            if (_sprites.TryGetValue(assetName, out sprite))
            {
                return sprite;
            }
            AssetBundle loadedBundle = GetAssetBundle(bundleName, false);
            if (loadedBundle == null)
                return null;

            // Reading allAssets finishes the async request immediately, so this behaves as a
            // blocking load of the sheet and all its sub-sprites.
            UnityEngine.Object[] sheetSprites = loadedBundle.LoadAssetWithSubAssetsAsync<Sprite>(aSheetName).allAssets;
            if (sheetSprites == null)
            {
                Debug.LogError("Could not unload asset " + assetName + "! Are you sure this asset exists in bundle " + bundleName + "?");
                // On failure the bundle is unloaded without destroying objects already taken from
                // it and dropped from the cache, so the next request reads it from disk again.
                loadedBundle.Unload(false);
                _bundles.Remove(bundleName);
                return null;
            }
            foreach (UnityEngine.Object asset in sheetSprites)
            {
                if (asset is Sprite)
                {
                    // Cached sprites are clones, so they are independent objects from the ones in
                    // the bundle; the clone's name is reset because Instantiate appends a suffix.
                    Sprite clonedSprite = UnityEngine.Object.Instantiate(asset as Sprite);
                    clonedSprite.name = asset.name;
                    _sprites.Add(clonedSprite.name, clonedSprite);
                    if (clonedSprite.name == assetName)
                    {
                        sprite = clonedSprite;
                    }
                }
            }
            // The sheet loaded but held no sprite with the requested name; null is returned after
            // logging.
            if (sprite == null)
            {
                Debug.LogError("Could not load asset " + assetName + "! Are you sure this asset exists in bundle " + bundleName + " in sheet " + aSheetName + "?");
            }
            return sprite;
        }

        /// <summary>
        /// Inverts and clamps the rank into icon indices 0 to 20: rank 1 gives 20 ("icon_rank_20"),
        /// rank 21 gives 0 ("icon_rank_00"), and rank 25 gives -4, which clamps to 0.
        /// </summary>
        public Sprite GetRank(long rank)
        {
            rank = Mathf.Clamp(21 - (int)rank, 0, 20);
            return GetSprite(string.Format("icon_rank_{0:00}", rank), "Interface", Assets.Scripts.Control.PerformanceSelectorController.Atlas);
        }

        public GameObject GetGameObject(string aAssetName, string aBundleName, bool aAsync)
        {
            if (_guards.ContainsKey(aAssetName))
            {
                GameObject go = _guards[aAssetName];
                if (go == null)
                {
                    // A cached entry that is null or destroyed pauses the editor here; the entry
                    // is still returned.
                    Debug.Break();
                }
                return go;
            }

            AssetBundle loadedBundle = GetAssetBundle(aBundleName, aAsync);
            if (loadedBundle == null)
                return null;
            // Loaded prefabs are returned as stored in the bundle, not instantiated, and are not
            // added to _guards.
            GameObject returnedGameObject = loadedBundle.LoadAsset<GameObject>(aAssetName);
            if (returnedGameObject == null)
            {
                Debug.LogError("Could not unload asset " + aAssetName + "! Are you sure this asset exists in bundle " + aBundleName + "?");
                loadedBundle.Unload(false);
                _bundles.Remove(aBundleName);
            }

            return returnedGameObject;
        }

        public AudioClip GetAudioClip(string aAssetName, string aBundleName, bool aAsync)
        {
            AssetBundle loadedBundle = GetAssetBundle(aBundleName, aAsync);
            if (loadedBundle == null)
                return null;
            // Audio clips are not cached here; each call loads from the bundle, which is itself
            // cached.
            AudioClip returnedAudioClip = loadedBundle.LoadAsset<AudioClip>(aAssetName);
            if (returnedAudioClip == null)
            {
                Debug.LogError("Could not unload asset " + aAssetName + "! Are you sure this asset exists in bundle " + aBundleName + "?");
                loadedBundle.Unload(false);
                _bundles.Remove(aBundleName);
            }

            return returnedAudioClip;
        }

        public void LoadBattleFields()
        {
        }

        public void Initialize()
        {
        }

        /// <summary>
        /// Goes through AssetBundleManager rather than the _bundles cache; the operation is
        /// advanced by calling Update once per frame until it reports done.
        /// </summary>
        public IEnumerator GetAsset<T>(string assetName, string bundleName) where T : UnityEngine.Object
        {
            var loadAssetOperation = AssetBundleManager.LoadAssetAsync(bundleName, assetName, typeof(T));
            if (loadAssetOperation == null)
            {
                yield break;
            }
            while (!loadAssetOperation.IsDone())
            {
                loadAssetOperation.Update();
                yield return new WaitForEndOfFrame();
            }
            T asset = loadAssetOperation.GetAsset<T>() as T;
            if (asset == null)
                yield break;
            // Yields a fresh instantiated copy as the final Current value, so each call produces a
            // new object; nothing is yielded when the operation or asset is missing.
            yield return GameObject.Instantiate(asset);
        }
    }
}
