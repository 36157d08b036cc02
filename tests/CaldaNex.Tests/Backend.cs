using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameSparks.Core;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Zenject;

namespace CaldaNex.Tests
{
    /// <summary>
    /// The game server stand-in as the game reaches it, keeping every request it is sent; its data
    /// may be the shipped files with some answers changed.
    /// </summary>
    public sealed class Backend : IGSTransport, IDisposable
    {
        private readonly GameServer.Server _server;
        private readonly List<JObject> _sent = new List<JObject>();

        /// <param name="change">Changes to the shipped data files (event key → the answer to edit).</param>
        public Backend(params (string Key, Action<JObject> Edit)[] change)
        {
            string folder = null;
            if (change.Length > 0)
            {
                folder = Path.Combine(Path.GetTempPath(), "caldanex-test-server-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(folder);
                foreach (string f in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "GameServer", "data"))) File.Copy(f, Path.Combine(folder, Path.GetFileName(f)));
                foreach ((string key, Action<JObject> edit) in change)
                {
                    string file = Path.Combine(folder, key + ".json");
                    JObject data = JObject.Parse(File.ReadAllText(file));
                    edit(data);
                    File.WriteAllText(file, data.ToString());
                }
            }
            _server = new GameServer.Server(folder);
            GS.Transport = this;
        }

        public void Connect(Action<string> receive) => _server.Connect(receive);

        public void Disconnect() => _server.Disconnect();

        public void Send(string json)
        {
            lock (_sent) _sent.Add(JObject.Parse(json));
            _server.Send(json);
        }

        public void Push(string extCode, JObject data) => _server.Push(extCode, data);

        /// <summary>The requests of that event key sent so far.</summary>
        public List<JObject> Sent(string eventKey)
        {
            lock (_sent) return _sent.Where(r => (string)r["eventKey"] == eventKey).ToList();
        }

        public void Dispose()
        {
            GS.Disconnect();
            GS.Transport = null;
        }

        /// <summary>The main scene's container: the game's controllers and its signal bus.</summary>
        public static DiContainer Main
        {
            get { return UnityEngine.Object.FindObjectsOfType<SceneContext>().First(c => c.gameObject.scene.name == "Static").Container; }
        }

        /// <summary>Opens a view as the game's own navigation does.</summary>
        public static void Open(States state)
        {
            Main.Resolve<SignalBus>().Fire(new Data.Signals.ChangeViewSignal(state));
        }

        public static T Find<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }
    }
}
