/*
 * Gives each test its own game server. A new temporary folder is made, and the shipped server data
 * files can be copied into it and edited through a callback. A GameServer.Server is started over
 * those files, and this object is set as GS.Transport. Every request the game sends passes through
 * Send, which notes its event key or request class and then forwards it to the server. Seed and
 * Accounts work directly on the accounts file the server keeps under Folder. Dispose disconnects
 * GS and clears the transport, so a later test's server can take over.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameSparks.Core;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace CaldaNex.Tests
{
    /// <summary>
    /// The game server stand-in for one test, noting what the game sends (event keys, or the
    /// request class for sign-ins), with its data files optionally changed and accounts seeded.
    /// </summary>
    public sealed class AccountServer : IGSTransport, IDisposable
    {
        /// <summary>
        /// Send adds to this list under a lock, and Sent reads it under the same lock. Sent returns
        /// a copy, so an array a test holds does not grow as later requests arrive.
        /// </summary>
        private readonly List<string> _sent = new List<string>();

        public AccountServer(Action<string> changeData = null)
        {
            // A fresh Guid in "N" form (32 hex digits, no dashes) gives every server its own
            // folder. Accounts and data edits from one test therefore never reach another.
            Folder = Path.Combine(Path.GetTempPath(), "caldanex-test-" + Guid.NewGuid().ToString("N"));
            // This stays null when no change is asked for. The server is then given null rather
            // than a copied data folder.
            string data = null;
            if (changeData != null)
            {
                data = Path.Combine(Folder, "serverdata");
                Directory.CreateDirectory(data);
                string shipped = Path.Combine(AppContext.BaseDirectory, "GameServer", "data");
                // Copies only the top-level files of the GameServer/data folder beside the test
                // binaries. GetFiles does not recurse. changeData then edits the copies, so the
                // shipped files stay as they are.
                foreach (string f in Directory.GetFiles(shipped)) File.Copy(f, Path.Combine(data, Path.GetFileName(f)));
                changeData(data);
            }
            Server = new GameServer.Server(data, Path.Combine(Folder, "GameServer"));
            GS.Transport = this;
        }

        /// <summary>The game's data folder (Application.persistentDataPath); the server keeps its accounts under it.</summary>
        public string Folder { get; }

        public GameServer.Server Server { get; }

        public string[] Sent
        {
            get { lock (_sent) return _sent.ToArray(); }
        }

        /// <summary>The accounts the server keeps.</summary>
        public JArray Accounts => (JArray)JObject.Parse(File.ReadAllText(Path.Combine(Folder, "GameServer", "accounts.json")))["Accounts"];

        /// <summary>
        /// The key names the file to edit. For example, Edit(data, "authentication", ...) parses
        /// authentication.json in that folder, lets the callback change the JSON, and writes it
        /// back.
        /// </summary>
        public static void Edit(string dataFolder, string key, Action<JObject> edit)
        {
            string file = Path.Combine(dataFolder, key + ".json");
            JObject json = JObject.Parse(File.ReadAllText(file));
            edit(json);
            File.WriteAllText(file, json.ToString());
        }

        /// <summary>An account another device made and registered, with one character on the first server.</summary>
        public void Seed(string email, string password, string name)
        {
            // Creates the folder and an empty Accounts array when the file does not exist yet.
            // Each call appends one account with new random Id and DeviceId, so two calls give two
            // accounts.
            string file = Path.Combine(Folder, "GameServer", "accounts.json");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            JObject store = File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject { { "Accounts", new JArray() } };
            ((JArray)store["Accounts"]).Add(new JObject
            {
                { "Id", Guid.NewGuid().ToString("N") }, { "DeviceId", Guid.NewGuid().ToString("N") }, { "Email", email }, { "Password", password },
                { "EmailStatus", "verified" }, { "DisplayName", name }, { "ActiveInstance", "instance_1" },
                { "Flags", new JObject { { "accountCreated", true }, { "userNameSet", true }, { "isPlayerRegistered", true } } },
                { "Characters", new JObject { { "instance_1", new JObject { { "Name", name } } } } }
            });
            File.WriteAllText(file, store.ToString());
        }

        public int Count(string key)
        {
            // Counts exact matches only. Sign-ins are noted by their "@class", so
            // Count(".AuthenticationRequest") counts them.
            return Sent.Count(s => s == key);
        }

        public void Connect(Action<string> receive) => Server.Connect(receive);

        public void Disconnect() => Server.Disconnect();

        public void Send(string json)
        {
            JObject request = JObject.Parse(json);
            // Uses the request's eventKey when it has one, else its "@class". A request with
            // neither is noted as null.
            lock (_sent) _sent.Add((string)(request["eventKey"] ?? request["@class"]));
            Server.Send(json);
        }

        public void Dispose()
        {
            // Disconnects while this object is still the transport, and only then detaches it.
            GS.Disconnect();
            GS.Transport = null;
        }

        /// <summary>A binding of the main scene's container.</summary>
        public static T Resolve<T>()
        {
            // Looks through the root objects of the scene named "Static" for the first one with a
            // SceneContext. First throws when none has one.
            return SceneManager.GetSceneByName("Static").GetRootGameObjects()
                .Select(g => g.GetComponent<SceneContext>()).First(c => c != null).Container.Resolve<T>();
        }
    }
}
