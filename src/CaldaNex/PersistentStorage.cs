using System;
using System.IO;
using UnityEngine;

namespace CaldaNex
{
    /// <summary>
    /// Text files kept on the device. A Persistent file lives under Application.persistentDataPath
    /// and survives restarts. With logErrors a failed read or write is logged and passed over
    /// (a failed read gives null); without it the failure is thrown to the caller.
    /// </summary>
    public static class PersistentStorage
    {
        public enum eFileType
        {
            Persistent
        }

        public static bool HasFile(eFileType type, string fileName, bool logErrors = false)
        {
            return File.Exists(GetPath(type, fileName));
        }

        public static string LoadFile(eFileType type, string fileName, bool logErrors = false)
        {
            try
            {
                return File.ReadAllText(GetPath(type, fileName));
            }
            catch (Exception e) when (logErrors)
            {
                Debug.LogError($"PersistentStorage: cannot read {fileName}: {e.Message}");
                return null;
            }
        }

        public static void SaveFile(eFileType type, string fileName, string data, bool logErrors = false)
        {
            try
            {
                var path = GetPath(type, fileName);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, data);
            }
            catch (Exception e) when (logErrors)
            {
                Debug.LogError($"PersistentStorage: cannot write {fileName}: {e.Message}");
            }
        }

        public static void DeleteFile(eFileType type, string fileName, bool logErrors = false)
        {
            try
            {
                File.Delete(GetPath(type, fileName));
            }
            catch (Exception e) when (logErrors)
            {
                Debug.LogError($"PersistentStorage: cannot delete {fileName}: {e.Message}");
            }
        }

        private static string GetPath(eFileType type, string fileName)
        {
            return Path.Combine(Application.persistentDataPath, fileName);
        }
    }
}
