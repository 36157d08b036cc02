// Stand-in for UnityEngine's asset bundles, TextAsset, WWW and RemoteSettings: no bundle files or network here, so loads fail as Unity's do.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public partial class TextAsset : Object
    {
        private readonly byte[] _bytes;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            _bytes = Encoding.UTF8.GetBytes(text ?? "");
        }

        /// <summary>A binary asset. Not a Unity member (the editor imports those).</summary>
        public TextAsset(byte[] bytes)
        {
            _bytes = (byte[])bytes.Clone();
        }

        public string text { get { return Encoding.UTF8.GetString(_bytes); } }
        public byte[] bytes { get { return (byte[])_bytes.Clone(); } }

        public override string ToString()
        {
            return text;
        }
    }

    public sealed partial class AssetBundleManifest : Object
    {
        private readonly Dictionary<string, string[]> _dependencies = new Dictionary<string, string[]>();

        public string[] GetAllAssetBundles()
        {
            return _dependencies.Keys.ToArray();
        }

        public string[] GetAllDependencies(string assetBundleName)
        {
            return _dependencies.TryGetValue(assetBundleName, out string[] deps) ? (string[])deps.Clone() : new string[0];
        }
    }

    public partial class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public partial class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get { return allAssets.Length > 0 ? allAssets[0] : null; } }
        public Object[] allAssets { get; internal set; } = new Object[0];
    }

    public sealed partial class AssetBundle : Object
    {
        private readonly Dictionary<string, Object[]> _assets = new Dictionary<string, Object[]>(StringComparer.OrdinalIgnoreCase);

        /// <summary>No file here holds a Unity bundle: the load fails with Unity's error and gives null.</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            // Unity opens a valid bundle file; this stub logs an error and gives null for every
            // path, whether or not the file exists.
            Debug.LogError("Unable to open archive file: " + path);
            return null;
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            var request = new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) };
            request.Complete();
            return request;
        }

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            // Unity loads a valid bundle from the bytes; this stub fails for every input and
            // ignores the argument.
            Debug.LogError("Failed to decompress data for the AssetBundle 'Memory'.");
            return null;
        }

        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles()
        {
            return new AssetBundle[0];
        }

        public bool Contains(string name)
        {
            return _assets.ContainsKey(name);
        }

        public string[] GetAllAssetNames()
        {
            return _assets.Keys.ToArray();
        }

        public Object LoadAsset(string name)
        {
            return LoadAsset(name, typeof(Object));
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return (T)LoadAsset(name, typeof(T));
        }

        public Object LoadAsset(string name, Type type)
        {
            return Find(name, type).FirstOrDefault();
        }

        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
        {
            return LoadAssetAsync(name, typeof(T));
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            return Request(Find(name, type).Take(1));
        }

        public AssetBundleRequest LoadAssetWithSubAssetsAsync<T>(string name) where T : Object
        {
            return LoadAssetWithSubAssetsAsync(name, typeof(T));
        }

        public AssetBundleRequest LoadAssetWithSubAssetsAsync(string name, Type type)
        {
            return Request(Find(name, type));
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            return _assets.Values.SelectMany(a => a).OfType<T>().ToArray();
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object o in _assets.Values.SelectMany(a => a)) DestroyImmediate(o);
            }
            _assets.Clear();
            DestroyImmediate(this);
        }

        private IEnumerable<Object> Find(string name, Type type)
        {
            return _assets.TryGetValue(name, out Object[] found) ? found.Where(type.IsInstanceOfType) : Enumerable.Empty<Object>();
        }

        private static AssetBundleRequest Request(IEnumerable<Object> assets)
        {
            var request = new AssetBundleRequest { allAssets = assets.ToArray() };
            request.Complete();
            return request;
        }
    }

    /// <summary>A download. Files (file://) are read; there is no network here, so other addresses fail as an offline device's do.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly byte[] _bytes = new byte[0];

        public WWW(string url)
        {
            this.url = url;
            if (Uri.TryCreate(url, UriKind.Absolute, out Uri uri) && uri.IsFile)
            {
                if (File.Exists(uri.LocalPath)) _bytes = File.ReadAllBytes(uri.LocalPath);
                else error = "Couldn't open file " + uri.LocalPath;
            }
            else
            {
                error = "Cannot resolve destination host";
            }
            isDone = true;
        }

        public string url { get; }
        public bool isDone { get; }
        public string error { get; }
        public float progress { get { return 1f; } }
        public override bool keepWaiting { get { return !isDone; } }
        public byte[] bytes { get { return (byte[])_bytes.Clone(); } }
        public string text { get { return Encoding.UTF8.GetString(_bytes); } }

        /// <summary>The image the download holds, or null when it is not a PNG or JPEG.</summary>
        public Texture2D texture
        {
            get
            {
                var tex = new Texture2D(2, 2);
                return ImageConversion.LoadImage(tex, _bytes) ? tex : null;
            }
        }

        /// <summary>
        /// Dispose does nothing in this stub, while Unity's Dispose stops a running download and
        /// frees its data.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public static class RemoteSettings
    {
        /// <summary>
        /// Nothing in this stub fills Values, so GetString and GetInt always give their defaults
        /// and HasKey always gives false, unlike Unity, which answers from the fetched settings.
        /// </summary>
        private static readonly Dictionary<string, string> Values = new Dictionary<string, string>();

        public delegate void UpdatedEventHandler();

        public static event UpdatedEventHandler Updated;
        public static event Action<bool, bool, int> Completed;

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        /// <summary>The settings service cannot be reached here: the fetch completes with nothing new.</summary>
        public static void ForceUpdate()
        {
            Completed?.Invoke(false, false, 0);
        }
    }
}
