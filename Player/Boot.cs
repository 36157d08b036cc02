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
            ForgetMessageListeners();
            Directory.CreateDirectory(dataFolder);
            Application.persistentDataPath = Path.GetFullPath(dataFolder);
            SceneTable.Register();
            if (scene == null) SceneManager.LoadScene(0);
            else SceneManager.LoadScene(scene);
            Engine.Step();
        }

        /// <summary>
        /// A run starts as a new process does: the pushed messages' static listeners hold none of an
        /// earlier run's controllers.
        /// </summary>
        private static void ForgetMessageListeners()
        {
            foreach (Type t in new[] { typeof(GSMessage).Assembly, typeof(CaldaNex.Root).Assembly }.SelectMany(a => a.GetTypes()))
            {
                if (t.IsSubclassOf(typeof(GSMessage))) t.GetField("Listener", BindingFlags.Public | BindingFlags.Static)?.SetValue(null, null);
            }
        }
    }
}
