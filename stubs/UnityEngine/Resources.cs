// Stand-in for UnityEngine.Resources: serves the assets the start registers under their Resources paths.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Func<Object>> Registered = new Dictionary<string, Func<Object>>();
        private static readonly Dictionary<string, Object> Loaded = new Dictionary<string, Object>();

        /// <summary>Registers an asset at a Resources path (the start's part). Not a Unity member.</summary>
        public static void Register(string path, Object asset)
        {
            Registered[path] = () => asset;
            Loaded.Remove(path);
        }

        /// <summary>Registers an asset made on its first load. Not a Unity member.</summary>
        public static void Register(string path, Func<Object> make)
        {
            Registered[path] = make;
            Loaded.Remove(path);
        }

        internal static void Clear()
        {
            Registered.Clear();
            Loaded.Clear();
        }

        private static Object Get(string path)
        {
            if (Loaded.TryGetValue(path, out Object o) && o) return o;
            if (!Registered.TryGetValue(path, out Func<Object> make)) return null;
            o = make();
            if (o != null) Loaded[path] = o;
            return o;
        }

        private static Object As(Object o, Type type)
        {
            if (o == null) return null;
            if (type.IsInstanceOfType(o)) return o;
            if (o is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        public static Object Load(string path)
        {
            return Get(path);
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)As(Get(path), typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            return As(Get(path), systemTypeInstance);
        }

        public static ResourceRequest LoadAsync(string path)
        {
            return LoadAsync(path, typeof(Object));
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return LoadAsync(path, typeof(T));
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The load runs at once, so the request is already done when it is returned; Unity
            // loads in the background and finishes in a later frame.
            var request = new ResourceRequest { asset = Load(path, type) };
            request.Complete();
            return request;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return LoadAll(path, typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAll(path, typeof(Object));
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string prefix = path.TrimEnd('/');
            return Registered.Keys
                .Where(k => k == prefix || prefix.Length == 0 || k.StartsWith(prefix + "/"))
                .OrderBy(k => k, StringComparer.Ordinal)
                .Select(k => As(Get(k), systemTypeInstance))
                .Where(o => o != null)
                .ToArray();
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return Object.FindObjectsOfType<T>().Concat(Loaded.Values.OfType<T>()).Distinct().ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Completes at once without freeing anything, whereas Unity frees the assets nothing
            // references.
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }

        /// <summary>
        /// Does nothing here; Unity frees the asset's loaded data from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }
    }
}
