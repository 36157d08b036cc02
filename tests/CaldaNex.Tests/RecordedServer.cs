using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameSparks.Core;
using Newtonsoft.Json.Linq;

namespace CaldaNex.Tests
{
    /// <summary>
    /// The game server stand-in as the game's transport for one test, keeping every request the game
    /// sent; its data files may be edited copies of the shipped ones. Disposing puts the default back.
    /// </summary>
    public sealed class RecordedServer : IGSTransport, IDisposable
    {
        private readonly GameServer.Server _server;

        public RecordedServer(params (string File, Action<JObject> Edit)[] edits)
        {
            string folder = null;
            if (edits.Length > 0)
            {
                folder = Path.Combine(Path.GetTempPath(), "caldanex-serverdata-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(folder);
                string shipped = Path.Combine(AppContext.BaseDirectory, "GameServer", "data");
                foreach (string f in Directory.GetFiles(shipped)) File.Copy(f, Path.Combine(folder, Path.GetFileName(f)));
                foreach (var (file, edit) in edits)
                {
                    string path = Path.Combine(folder, file + ".json");
                    JObject data = JObject.Parse(File.ReadAllText(path));
                    edit(data);
                    File.WriteAllText(path, data.ToString());
                }
            }
            _server = new GameServer.Server(folder);
            GS.Transport = this;
        }

        public List<JObject> Requests { get; } = new List<JObject>();

        /// <summary>The log events sent with that event key, oldest first.</summary>
        public List<JObject> Sent(string eventKey)
        {
            return Requests.Where(r => (string)r["eventKey"] == eventKey).ToList();
        }

        public void Connect(Action<string> receive)
        {
            _server.Connect(receive);
        }

        public void Send(string json)
        {
            Requests.Add(JObject.Parse(json));
            _server.Send(json);
        }

        public void Disconnect()
        {
            _server.Disconnect();
        }

        public void Dispose()
        {
            GS.Disconnect();
            GS.Transport = null;
        }
    }
}
