// Stand-in for Unity's AssetBundleManager sample (AssetBundles namespace): loads bundles from a folder through AssetBundle, and the load operations.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AssetBundles
{
    public abstract class AssetBundleLoadOperation : IEnumerator
    {
        public object Current { get { return null; } }

        /// <summary>No manager object updates operations here, so running one as a coroutine updates it.</summary>
        public bool MoveNext()
        {
            Update();
            return !IsDone();
        }

        public void Reset()
        {
        }

        /// <summary>Returns true while more Update calls are needed.</summary>
        public abstract bool Update();

        public abstract bool IsDone();
    }

    public abstract class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
    {
        public abstract T GetAsset<T>() where T : UnityEngine.Object;

        public abstract T[] GetAssets<T>() where T : UnityEngine.Object;
    }

    /// <summary>Waits for its bundle, then loads one asset from it.</summary>
    public class AssetBundleLoadAssetOperationFull : AssetBundleLoadAssetOperation
    {
        protected string m_AssetBundleName;
        protected string m_AssetName;
        protected string m_DownloadingError;
        protected Type m_Type;
        protected AssetBundleRequest m_Request;

        public AssetBundleLoadAssetOperationFull(string bundleName, string assetName, Type type)
        {
            m_AssetBundleName = bundleName;
            m_AssetName = assetName;
            m_Type = type;
        }

        public override T GetAsset<T>()
        {
            return m_Request != null && m_Request.isDone ? m_Request.asset as T : null;
        }

        public override T[] GetAssets<T>()
        {
            if (m_Request == null || !m_Request.isDone) return null;
            var list = new List<T>();
            foreach (UnityEngine.Object o in m_Request.allAssets)
            {
                if (o is T t) list.Add(t);
            }
            return list.ToArray();
        }

        public override bool Update()
        {
            if (m_Request != null) return false;
            LoadedAssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle(m_AssetBundleName, out m_DownloadingError);
            if (bundle == null) return true;
            m_Request = bundle.m_AssetBundle.LoadAssetAsync(m_AssetName, m_Type);
            return false;
        }

        public override bool IsDone()
        {
            if (m_Request == null && m_DownloadingError != null)
            {
                Debug.LogError(m_DownloadingError);
                return true;
            }
            return m_Request != null && m_Request.isDone;
        }
    }

    /// <summary>Loads the manifest bundle; once its manifest is read the manager is initialized.</summary>
    public class AssetBundleLoadManifestOperation : AssetBundleLoadAssetOperationFull
    {
        public AssetBundleLoadManifestOperation(string bundleName, string assetName, Type type) : base(bundleName, assetName, type)
        {
        }

        public override bool Update()
        {
            base.Update();
            if (m_Request != null && m_Request.isDone)
            {
                AssetBundleManager.AssetBundleManifestObject = GetAsset<AssetBundleManifest>();
                return false;
            }
            return true;
        }
    }

    /// <summary>Waits for its bundle, then loads a scene it holds.</summary>
    public class AssetBundleLoadLevelOperation : AssetBundleLoadOperation
    {
        protected string m_AssetBundleName;
        protected string m_LevelName;
        protected bool m_IsAdditive;
        protected string m_DownloadingError;
        protected AsyncOperation m_Request;

        public AssetBundleLoadLevelOperation(string assetbundleName, string levelName, bool isAdditive)
        {
            m_AssetBundleName = assetbundleName;
            m_LevelName = levelName;
            m_IsAdditive = isAdditive;
        }

        public override bool Update()
        {
            if (m_Request != null) return false;
            LoadedAssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle(m_AssetBundleName, out m_DownloadingError);
            if (bundle == null) return true;
            m_Request = SceneManager.LoadSceneAsync(m_LevelName, m_IsAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);
            return false;
        }

        public override bool IsDone()
        {
            if (m_Request == null && m_DownloadingError != null)
            {
                Debug.LogError(m_DownloadingError);
                return true;
            }
            return m_Request != null && m_Request.isDone;
        }
    }

    public static class AssetBundleManager
    {
        private static readonly Dictionary<string, LoadedAssetBundle> Loaded = new Dictionary<string, LoadedAssetBundle>();
        private static readonly Dictionary<string, string> Errors = new Dictionary<string, string>();

        /// <summary>The folder bundles are read from.</summary>
        public static string BaseDownloadingURL { get; set; } = "";

        public static AssetBundleManifest AssetBundleManifestObject { get; set; }

        public static bool Initialized { get { return AssetBundleManifestObject != null; } }

        public static void SetSourceAssetBundleDirectory(string relativePath)
        {
            BaseDownloadingURL = Application.dataPath + relativePath;
        }

        /// <summary>Starts loading the platform's manifest bundle.</summary>
        public static AssetBundleLoadManifestOperation Initialize()
        {
            // Always uses the bundle name Android, while the sample's Initialize() uses the name
            // of the platform it runs on.
            return Initialize("Android");
        }

        public static AssetBundleLoadManifestOperation Initialize(string manifestAssetBundleName)
        {
            LoadAssetBundle(manifestAssetBundleName, true);
            return new AssetBundleLoadManifestOperation(manifestAssetBundleName, "AssetBundleManifest", typeof(AssetBundleManifest));
        }

        /// <summary>The bundle, once it and its dependencies are loaded; otherwise null, with the error if a load failed.</summary>
        public static LoadedAssetBundle GetLoadedAssetBundle(string assetBundleName, out string error)
        {
            if (Errors.TryGetValue(assetBundleName, out error)) return null;
            if (!Loaded.TryGetValue(assetBundleName, out LoadedAssetBundle bundle)) return null;
            if (AssetBundleManifestObject != null)
            {
                foreach (string dependency in AssetBundleManifestObject.GetAllDependencies(assetBundleName))
                {
                    if (Errors.TryGetValue(dependency, out error)) return bundle;
                    if (!Loaded.ContainsKey(dependency)) return null;
                }
            }
            return bundle;
        }

        public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
        {
            LoadAssetBundle(assetBundleName, false);
            return new AssetBundleLoadAssetOperationFull(assetBundleName, assetName, type);
        }

        public static AssetBundleLoadOperation LoadLevelAsync(string assetBundleName, string levelName, bool isAdditive)
        {
            LoadAssetBundle(assetBundleName, false);
            return new AssetBundleLoadLevelOperation(assetBundleName, levelName, isAdditive);
        }

        public static void UnloadAssetBundle(string assetBundleName)
        {
            // Only the named bundle's count goes down. The sample's UnloadAssetBundle also
            // releases the bundles it depends on.
            if (!Loaded.TryGetValue(assetBundleName, out LoadedAssetBundle bundle)) return;
            if (--bundle.m_ReferencedCount > 0) return;
            bundle.m_AssetBundle.Unload(false);
            Loaded.Remove(assetBundleName);
        }

        private static void LoadAssetBundle(string assetBundleName, bool isManifest)
        {
            if (!isManifest && AssetBundleManifestObject != null)
            {
                foreach (string dependency in AssetBundleManifestObject.GetAllDependencies(assetBundleName)) LoadOne(dependency);
            }
            LoadOne(assetBundleName);
        }

        private static void LoadOne(string assetBundleName)
        {
            if (Loaded.TryGetValue(assetBundleName, out LoadedAssetBundle loaded))
            {
                loaded.m_ReferencedCount++;
                return;
            }
            if (Errors.ContainsKey(assetBundleName)) return;
            // Loads the file at once, on the calling thread. The sample fetches bundles
            // asynchronously by URL, so in the sample a bundle is not there yet when
            // LoadAssetAsync returns.
            AssetBundle bundle = AssetBundle.LoadFromFile(BaseDownloadingURL + assetBundleName);
            if (bundle == null) Errors[assetBundleName] = string.Format("Failed to load AssetBundle {0}: no bundle at {1}", assetBundleName, BaseDownloadingURL + assetBundleName);
            else Loaded[assetBundleName] = new LoadedAssetBundle(bundle);
        }
    }
}
