// Stand-in for FSG.iOSKeychain: a key-value store kept in a file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace FSG.iOSKeychain
{
    public static class Keychain
    {
        private static string Path { get { return System.IO.Path.Combine(Application.persistentDataPath, "keychain.json"); } }

        /// <summary>The value kept under the key, or null when there is none.</summary>
        public static string GetValue(string key)
        {
            return Read().TryGetValue(key, out string value) ? value : null;
        }

        public static bool SetValue(string key, string value)
        {
            Dictionary<string, string> all = Read();
            all[key] = value;
            Write(all);
            return true;
        }

        public static bool DeleteValue(string key)
        {
            Dictionary<string, string> all = Read();
            if (!all.Remove(key)) return false;
            Write(all);
            return true;
        }

        private static Dictionary<string, string> Read()
        {
            string path = Path;
            if (!File.Exists(path)) return new Dictionary<string, string>();
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>();
        }

        private static void Write(Dictionary<string, string> all)
        {
            string path = Path;
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonConvert.SerializeObject(all));
        }
    }
}
