using System.IO;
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
        public static void Start(string dataFolder)
        {
            Engine.Reset();
            Directory.CreateDirectory(dataFolder);
            Application.persistentDataPath = Path.GetFullPath(dataFolder);
            SceneTable.Register();
            SceneManager.LoadScene(0);
            Engine.Step();
        }
    }
}
