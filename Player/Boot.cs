using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    /// <summary>
    /// The Unity player's start: a new run with the data folder set, the scene table registered and
    /// scene 0 loaded.
    /// </summary>
    public static class Boot
    {
        /// <summary>Scene 0 starts the game; a scene named instead is played alone, as the editor plays an open scene.</summary>
        public static void Start(string dataFolder, string scene = null)
        {
            Engine.Reset();
            ForgetStaticEvents();
            Directory.CreateDirectory(dataFolder);
            Application.persistentDataPath = Path.GetFullPath(dataFolder);
            SceneTable.Register();
            if (scene == null) SceneManager.LoadScene(0);
            else SceneManager.LoadScene(scene);
            Engine.Step();
        }

        /// <summary>
        /// A run starts as a new process does: the static events (the pushed messages' listeners, the
        /// source opening's hub) hold none of an earlier run's controllers and views.
        /// </summary>
        private static void ForgetStaticEvents()
        {
            foreach (Type t in typeof(GSMessage).Assembly.GetTypes())
            {
                if (t.IsSubclassOf(typeof(GSMessage))) t.GetField("Listener", BindingFlags.Public | BindingFlags.Static)?.SetValue(null, null);
            }
            foreach (Type t in typeof(CaldaNex.Root).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsInitOnly) f.SetValue(null, null);
                }
            }
        }
    }
}
