// Stand-in for the Opencoding in-game console (Opencoding.Console.DebugConsole): keeps the log and "emails" it to a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Opencoding.Console
{
    public class DebugConsole : MonoBehaviour
    {
        private static DebugConsole _instance;
        private readonly List<string> _log = new List<string>();
        private bool _visible;

        /// <summary>Asked before the console opens; any handler answering false keeps it closed.</summary>
        public static event Func<bool> ConsoleAboutToOpen;

        /// <summary>Lines of game information put at the head of an e-mailed log.</summary>
        public static event Func<IEnumerable<KeyValuePair<string, string>>> GameInfoProvider;

        static DebugConsole()
        {
            // A new run drops the last run's console and listeners.
            Engine.Resetting += () =>
            {
                _instance = null;
                ConsoleAboutToOpen = null;
                GameInfoProvider = null;
            };
        }

        /// <summary>The console in the scene; one is made when the scene has none.</summary>
        public static DebugConsole Instance
        {
            get
            {
                if (_instance == null)
                {
                    var go = new GameObject("DebugConsole");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<DebugConsole>();
                }
                return _instance;
            }
        }

        public static bool IsVisible
        {
            get { return _instance != null && _instance._visible; }
            set
            {
                if (value && !IsVisible && ConsoleAboutToOpen != null && ConsoleAboutToOpen.GetInvocationList().Cast<Func<bool>>().Any(ask => !ask())) return;
                Instance._visible = value;
            }
        }

        private void Awake()
        {
            if (_instance == null) _instance = this;
            Application.logMessageReceived += Record;
        }

        /// <summary>Stands in for the opening gesture: the ` key, typed while the console is switched on (its object active), opens it or closes it again.</summary>
        private void Update()
        {
            if (Input.inputString.Contains("`")) IsVisible = !IsVisible;
        }

        private void OnDestroy()
        {
            Application.logMessageReceived -= Record;
            if (_instance == this) _instance = null;
        }

        private void Record(string condition, string stackTrace, LogType type)
        {
            _log.Add($"[{type}] {condition}");
        }

        /// <summary>
        /// No mail can be sent here: the message (game information, then the log) is written to
        /// console_log.txt under Application.persistentDataPath, the address at its head.
        /// </summary>
        public void EmailLog(string address)
        {
            var text = new StringBuilder();
            text.AppendLine("To: " + (address ?? ""));
            if (GameInfoProvider != null)
            {
                foreach (Func<IEnumerable<KeyValuePair<string, string>>> provider in GameInfoProvider.GetInvocationList())
                {
                    foreach (KeyValuePair<string, string> info in provider()) text.AppendLine(info.Key + ": " + info.Value);
                }
            }
            text.AppendLine();
            foreach (string line in _log) text.AppendLine(line);
            string path = Path.Combine(Application.persistentDataPath, "console_log.txt");
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(path, text.ToString());
            Debug.Log("DebugConsole: log written to " + path);
        }
    }
}
