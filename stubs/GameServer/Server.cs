// Stand-in for the game's backend (GameSparks cloud code): accounts, one data file per event key, the player's own choices kept.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameSparks.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GameServer
{
    /// <summary>
    /// Answers the SDK's requests in process. An event's scriptData is its data file (data/KEY.json); the
    /// events that read or write the player's choices fill them in from the accounts, kept in a file.
    /// </summary>
    public class Server : IGSTransport
    {
        private sealed class Account
        {
            public string Id;
            public string DeviceId;
            public string Email;
            public string Password;
            public string EmailStatus;
            public string DisplayName;
            public long Created;
            public Dictionary<string, bool> Flags = new Dictionary<string, bool>();
            public string ActiveInstance;
            public Dictionary<string, Character> Characters = new Dictionary<string, Character>();
            public JObject Settings;
        }

        private sealed class Character
        {
            public string Name;
            public long Created;
            public SortedDictionary<int, JObject> TemplateSquads = new SortedDictionary<int, JObject>();
            public Dictionary<string, JObject> SavedSquads = new Dictionary<string, JObject>();
            public Reservation Reservation;
            public List<int> JoinedQuestLines = new List<int>();
            public Dictionary<int, long> SourcesClaimed = new Dictionary<int, long>();
        }

        /// <summary>A battle the player asked for (an arena opponent or an accepted challenge), held until confirmed, cancelled or expired.</summary>
        private sealed class Reservation
        {
            public string Id;
            public bool Challenge;
            public long ExpireAt;
        }

        private sealed class Store
        {
            public List<Account> Accounts = new List<Account>();
            public Dictionary<string, List<JObject>> Chat = new Dictionary<string, List<JObject>>();
        }

        private readonly string _stateFolder;
        private readonly Dictionary<string, Func<JObject, JObject, JObject>> _events;
        private Store _store;
        private string _storeFile;
        private Action<string> _receive;
        private Account _player;

        /// <param name="dataFolder">The event data files; by default GameServer/data beside the program.</param>
        /// <param name="stateFolder">Where the accounts are kept; by default GameServer under Application.persistentDataPath.</param>
        public Server(string dataFolder = null, string stateFolder = null)
        {
            DataFolder = dataFolder ?? Path.Combine(AppContext.BaseDirectory, "GameServer", "data");
            _stateFolder = stateFolder;
            _events = new Dictionary<string, Func<JObject, JObject, JObject>>
            {
                { "CREATE_ACCOUNT", CreateAccount },
                { "REGISTER_PLAYER", RegisterPlayer },
                { "SET_PLAYERNAME", SetPlayerName },
                { "GET_ACC_DATA", GetAccountData },
                { "GET_PLAYER_INSTANCES", GetPlayerInstances },
                { "CREATE_CHARACTER", CreateCharacter },
                { "DELETE_CHARACTER", DeleteCharacter },
                { "SET_ACTIVE_INSTANCE", SetActiveInstance },
                { "GET_CHARACTER_DATA", GetCharacterData },
                { "SYNC_PLAYER_STATE", GetCharacterData },
                { "SUBMIT_TEMPLATE_SQUAD", SubmitTemplateSquad },
                { "GET_TEMPLATE_SQUADS", GetTemplateSquads },
                { "SAVE_BATTLE_SQUAD", SaveBattleSquad },
                { "GET_SAVED_SQUADS", GetSavedSquads },
                { "GET_SETTINGS", GetSettings },
                { "SET_SETTINGS", SetSettings },
                { "SEND_INSTANCE_CHAT_MESSAGE", SendChatMessage },
                { "GET_INSTANCE_CHAT_HISTORY", GetChatHistory },
                { "COLLECT_TASK_REWARD", Echo("taskID") },
                { "AUTOCOMPLETE_DAILY_TASK", Echo("taskID") },
                { "COLLECT_DAILY_REWARD", Echo("rewardIndex") },
                { "COLLECT_DAILY_CHALLENGE_REWARD", Echo("challengeID") },
                { "UNLOCK_UNIQUE_ITEM", Echo("itemID") },
                { "LEVEL_ITEM", LevelItem },
                { "UPGRADE_ITEM", UpgradeItem },
                { "DISMANTLE_ITEM", DismantleItem },
                { "GET_OPPONENTS", FillOwnPosition },
                { "GET_TOPX", FillOwnPosition },
                { "REQUEST_BATTLE", (request, data) => Reserve(data, false) },
                { "ACCEPT_CHALLENGE", (request, data) => Reserve(data, true) },
                { "CANCEL_BATTLE_RESERVATION", CancelReservation },
                { "GET_OPPONENT_BATTLE_SQUAD", GetOpponentSquad },
                { "CONFIRM_BATTLE_START", ConfirmBattle },
                { "GET_BATTLE_SUMMARY_LIST", FillOwnSummaries },
                { "GET_QUESTLINES", GetQuestLines },
                { "JOIN_QUESTLINE", JoinQuestLine },
                { "UNLOCK_QUEST", UnlockQuest },
                { "INITIATE_PURCHASE", InitiatePurchase },
                { "PROCESS_PURCHASE", ProcessPurchase },
                { "OPEN_SOURCE", OpenSource },
                { "GET_SOURCE_DETAILS", GetSourceDetails }
            };
        }

        public string DataFolder { get; }

        public void Connect(Action<string> receive)
        {
            _receive = receive;
            _player = null;
            // The accounts and chat are kept in accounts.json on this device and read afresh at
            // each Connect, whereas the GameSparks service keeps its players on its own servers,
            // so an account made here exists only on this machine.
            _storeFile = Path.Combine(_stateFolder ?? Path.Combine(Application.persistentDataPath, "GameServer"), "accounts.json");
            _store = File.Exists(_storeFile) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(_storeFile)) : new Store();
        }

        public void Disconnect()
        {
            _receive = null;
            _player = null;
        }

        public void Send(string json)
        {
            JObject request = JObject.Parse(json);
            string type = (string)request["@class"];
            bool authentication = type == ".DeviceAuthenticationRequest" || type == ".AuthenticationRequest";
            JObject reply;
            try
            {
                reply = authentication
                    ? Authenticate(request)
                    : type == ".LogEventRequest" || type == ".LogChallengeEventRequest"
                        ? LogEvent(request)
                        : Error("@class", "UNRECOGNISED");
            }
            catch (ServerError e)
            {
                reply = Error(e.Code, e.Message);
            }
            reply["@class"] = authentication ? ".AuthenticationResponse" : type.Replace("Request", "Response");
            reply["requestId"] = request["requestId"];
            Debug.Log("GameServer: " + (string)(request["eventKey"] ?? type) + (reply["error"] != null ? " error " + reply["error"].ToString(Formatting.None) : " ok"));
            // The reply reaches the client inside Send, before Send returns, whereas the
            // GameSparks transport sends each request over a WebSocket and its answer comes back
            // later.
            _receive?.Invoke(reply.ToString(Formatting.None));
        }

        /// <summary>
        /// Pushes a cloud-code message (a ScriptMessage with this extCode) to the connected client; title, subTitle
        /// and summary are the message's own texts, as a notice carries them. Given none of them, the message is
        /// the data file push/EXTCODE.json, when there is one. playerRegistered stands for the player following
        /// the registration email's link: the player's email is verified from then on.
        /// </summary>
        public void Push(string extCode, JObject data, string title = null, string subTitle = null, string summary = null)
        {
            string file = Path.Combine(DataFolder, "push", extCode + ".json");
            if (data == null && title == null && subTitle == null && summary == null && File.Exists(file))
            {
                JObject message = JObject.Parse(File.ReadAllText(file));
                data = message["data"] as JObject;
                title = (string)message["title"];
                subTitle = (string)message["subTitle"];
                summary = (string)message["summary"];
            }
            if (extCode == "playerRegistered" && _player?.Email != null)
            {
                _player.EmailStatus = "verified";
                Save();
                data = data ?? new JObject { { "email", _player.Email } };
            }
            _receive?.Invoke(new JObject
            {
                { "@class", ".ScriptMessage" },
                { "extCode", extCode },
                { "messageId", Guid.NewGuid().ToString("N") },
                { "data", data ?? new JObject() },
                { "title", title },
                { "subTitle", subTitle },
                { "summary", summary }
            }.ToString(Formatting.None));
        }

        /// <summary>Ends the connected client's session (a SessionTerminatedMessage), as when its account signs in elsewhere.</summary>
        public void TerminateSession()
        {
            _receive?.Invoke(new JObject { { "@class", ".SessionTerminatedMessage" }, { "messageId", Guid.NewGuid().ToString("N") } }.ToString(Formatting.None));
        }

        private sealed class ServerError : Exception
        {
            public ServerError(string code, string message) : base(message)
            {
                Code = code;
            }

            public string Code { get; }
        }

        private static JObject Error(string code, string message)
        {
            return new JObject { { "error", new JObject { { code, message } } } };
        }

        private JObject Authenticate(JObject request)
        {
            bool newPlayer = false;
            if ((string)request["@class"] == ".DeviceAuthenticationRequest")
            {
                string deviceId = (string)request["deviceId"];
                if (string.IsNullOrEmpty(deviceId)) return Error("deviceId", "REQUIRED");
                _player = _store.Accounts.FirstOrDefault(a => a.DeviceId == deviceId);
                if (_player == null)
                {
                    newPlayer = true;
                    _player = NewAccount(deviceId);
                }
            }
            else
            {
                string userName = (string)request["userName"];
                Account account = _store.Accounts.FirstOrDefault(a => a.Email != null && string.Equals(a.Email, userName, StringComparison.OrdinalIgnoreCase));
                if (account == null || account.Password != (string)request["password"]) return Error("DETAILS", "UNRECOGNISED");
                _player = account;
            }
            Save();
            JObject scriptData = Data("authentication");
            scriptData["playerFlags"] = JObject.FromObject(_player.Flags);
            // The authToken is a new id at each sign-in that is stored nowhere and checked by no
            // later request, which is accepted whenever an account has signed in on this
            // connection; GameSparks keeps the token to restore the player's session.
            return new JObject
            {
                { "authToken", Guid.NewGuid().ToString("N") },
                { "displayName", _player.DisplayName },
                { "newPlayer", newPlayer },
                { "userId", _player.Id },
                { "scriptData", scriptData }
            };
        }

        /// <summary>A new account starts with the flags the authentication data file names; one already "accountCreated" gets its first character.</summary>
        private Account NewAccount(string deviceId)
        {
            var account = new Account { Id = Guid.NewGuid().ToString("N"), DeviceId = deviceId, Created = Now() };
            JObject flags = Data("authentication")["playerFlags"] as JObject ?? new JObject();
            account.Flags = flags.ToObject<Dictionary<string, bool>>();
            if (Flag(account, "accountCreated")) AddCharacter(account, FirstInstance(null), null);
            _store.Accounts.Add(account);
            return account;
        }

        private JObject LogEvent(JObject request)
        {
            if (_player == null) return Error("authentication", "NOTAUTHORIZED");
            string key = (string)request["eventKey"];
            if (!File.Exists(DataFile(key)))
            {
                Debug.LogWarning("GameServer: no data file for event " + key);
                return Error("eventKey", "UNRECOGNISED");
            }
            JObject scriptData = Data(key);
            if (_events.TryGetValue(key, out Func<JObject, JObject, JObject> handle))
            {
                scriptData = handle(request, scriptData);
                Save();
            }
            return new JObject { { "scriptData", scriptData } };
        }

        private JObject CreateAccount(JObject request, JObject data)
        {
            if (!Flag(_player, "accountCreated"))
            {
                AddCharacter(_player, FirstInstance((string)request["instanceSeg"]), _player.DisplayName);
                _player.Flags["accountCreated"] = true;
            }
            return data;
        }

        /// <summary>Gives the account an email and password; the address stays unverified until the push playerRegistered.</summary>
        private JObject RegisterPlayer(JObject request, JObject data)
        {
            string email = (string)request["email"];
            if (string.IsNullOrWhiteSpace(email)) throw new ServerError("email", "REQUIRED");
            if (_store.Accounts.Any(a => a != _player && string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase)))
            {
                throw new ServerError("email", "TAKEN");
            }
            _player.Email = email;
            _player.Password = (string)request["newPassword"];
            // No registration email goes out from here.
            _player.EmailStatus = "unverified";
            _player.Flags["isPlayerRegistered"] = true;
            return data;
        }

        private JObject SetPlayerName(JObject request, JObject data)
        {
            string name = (string)request["newPlayerName"];
            _player.DisplayName = name;
            _player.Flags["userNameSet"] = true;
            Character character = Active();
            if ((string)request["setCurrentCharacterName"] == "true" && character != null) character.Name = name;
            data["username-updated"] = true;
            data["userName"] = name;
            data["displayName"] = name;
            data["characterName"] = character?.Name;
            return data;
        }

        private JObject GetAccountData(JObject request, JObject data)
        {
            if (!Flag(_player, "accountCreated")) throw new ServerError("invalid-player-account", "no game account yet");
            var account = (JObject)data["playerAccount"];
            account["playerID"] = _player.Id;
            var document = (JObject)account["playerDoc"];
            document["userName"] = _player.DisplayName;
            document["activeInstance"] = _player.ActiveInstance;
            document["created"] = _player.Created;
            document["lastLogin"] = Now();
            document["playerEmail"] = new JObject { { "email", _player.Email }, { "status", _player.EmailStatus ?? "unverified" } };
            if (_player.Settings != null) document["accountSettings"] = _player.Settings;
            var instances = new JObject();
            foreach (JObject overview in Overviews()) instances[(string)overview["instanceInfo"]["instanceID"]] = overview;
            account["playerInstances"] = instances;
            data["instanceSegments"] = new JArray(_player.Characters.Keys.Select(Instance));
            return data;
        }

        private JObject GetPlayerInstances(JObject request, JObject data)
        {
            data["playerInstances"] = new JArray(Overviews());
            return data;
        }

        private JObject CreateCharacter(JObject request, JObject data)
        {
            string instance = (string)request["instanceID"];
            if (Instance(instance) == null) throw new ServerError("instanceID", "UNRECOGNISED");
            if (_player.Characters.ContainsKey(instance)) throw new ServerError("instanceID", "character-exists");
            AddCharacter(_player, instance, (string)request["characterName"]);
            return data;
        }

        private JObject DeleteCharacter(JObject request, JObject data)
        {
            string instance = (string)request["instanceID"];
            if (!_player.Characters.Remove(instance)) throw new ServerError("instanceID", "UNRECOGNISED");
            if (_player.ActiveInstance == instance) _player.ActiveInstance = _player.Characters.Keys.FirstOrDefault();
            return data;
        }

        private JObject SetActiveInstance(JObject request, JObject data)
        {
            string instance = (string)request["instanceID"];
            if (!_player.Characters.ContainsKey(instance)) throw new ServerError("instanceID", "UNRECOGNISED");
            _player.ActiveInstance = instance;
            return data;
        }

        /// <summary>The GET_CHARACTER_DATA data file's characterData with the character's name, instance and saved squads.</summary>
        private JObject GetCharacterData(JObject request, JObject data)
        {
            string instance = (string)request["instanceName"] ?? _player.ActiveInstance;
            if (instance == null || !_player.Characters.TryGetValue(instance, out Character character))
            {
                throw new ServerError("instanceName", "UNRECOGNISED");
            }
            var characterData = (JObject)Data("GET_CHARACTER_DATA")["characterData"];
            characterData["instance"] = instance;
            characterData["displayName"] = character.Name;
            characterData["created"] = character.Created;
            if (character.TemplateSquads.Count > 0) characterData["templateSquads"] = new JArray(character.TemplateSquads.Values);
            data["characterData"] = characterData;
            return data;
        }

        private JObject SubmitTemplateSquad(JObject request, JObject data)
        {
            Character character = ActiveOrFail();
            JObject squad = JObject.Parse((string)request["UPDATED_SQUAD"]);
            int index = (int?)squad["index"] ?? 0;
            squad["instanceID"] = _player.ActiveInstance;
            GiveEquipmentIds(squad);
            data["response"]["isNewSquad"] = !character.TemplateSquads.ContainsKey(index);
            character.TemplateSquads[index] = squad;
            data["currentSquad"] = squad;
            return data;
        }

        /// <summary>
        /// The client sends a template squad without equipment ids; the squad kept and answered back names
        /// each equipped item by one: ITEM_LEVEL_uUNIT, the same for the same item on the same unit.
        /// </summary>
        private static void GiveEquipmentIds(JObject squad)
        {
            foreach (JObject unit in (squad["units"] as JArray ?? new JArray()).OfType<JObject>())
            {
                foreach (JObject item in unit.Properties().Select(p => p.Value).OfType<JObject>().Where(i => i["itemID"] != null))
                {
                    if (!string.IsNullOrEmpty((string)item["equipmentID"])) continue;
                    item["equipmentID"] = $"{item["itemID"]}_{(int?)item["level"] ?? 1}_u{unit["unitIndex"]}";
                }
            }
        }

        private JObject GetTemplateSquads(JObject request, JObject data)
        {
            Character character = ActiveOrFail();
            int index = (int?)request["SQUAD_INDEX"] ?? -1;
            if (character.TemplateSquads.Count > 0)
            {
                data["squads"] = new JArray(character.TemplateSquads.Where(s => index < 0 || s.Key == index).Select(s => s.Value));
            }
            return data;
        }

        private JObject SaveBattleSquad(JObject request, JObject data)
        {
            Character character = ActiveOrFail();
            string eventCode = (string)request["BATTLE_KEY"] + "_" + (string)request["BATTLE_SHORTCODE"];
            character.SavedSquads[eventCode] = new JObject
            {
                { "eventCode", eventCode },
                { "squadSetup", request["SQUAD_TYPE"] },
                { "instanceID", _player.ActiveInstance },
                { "signatureUnitIndex", request["SIGNATURE_UNIT_INDEX"] },
                { "units", JArray.Parse((string)request["UNITS"] ?? "[]") }
            };
            return data;
        }

        private JObject GetSavedSquads(JObject request, JObject data)
        {
            Character character = ActiveOrFail();
            if (character.SavedSquads.Count > 0) data["savedSquads"] = new JArray(character.SavedSquads.Values);
            return data;
        }

        private JObject GetSettings(JObject request, JObject data)
        {
            if (_player.Settings != null) data["accountSettings"] = _player.Settings;
            return data;
        }

        private JObject SetSettings(JObject request, JObject data)
        {
            _player.Settings = (JObject)request["SETTINGS"];
            return data;
        }

        private JObject SendChatMessage(JObject request, JObject data)
        {
            Character character = ActiveOrFail();
            Chat(_player.Id, character.Name ?? _player.DisplayName, (string)request["message"]);
            return data;
        }

        /// <summary>
        /// A chat message in the active instance, from the player or from another player there: kept in the instance's
        /// chat and pushed to the client as a TeamChatMessage.
        /// </summary>
        public void Chat(string fromId, string who, string text)
        {
            var message = new JObject
            {
                { "id", Guid.NewGuid().ToString("N") },
                { "fromId", fromId },
                { "who", who },
                { "message", text },
                { "when", Now() }
            };
            if (!_store.Chat.TryGetValue(_player.ActiveInstance, out List<JObject> chat)) _store.Chat[_player.ActiveInstance] = chat = new List<JObject>();
            chat.Add(message);
            Save();
            _receive?.Invoke(new JObject
            {
                { "@class", ".TeamChatMessage" },
                { "chatMessageId", message["id"] },
                { "fromId", message["fromId"] },
                { "who", message["who"] },
                { "message", message["message"] }
            }.ToString(Formatting.None));
        }

        /// <summary>The data file's messages (the other players' earlier ones), then those kept since.</summary>
        private JObject GetChatHistory(JObject request, JObject data)
        {
            ActiveOrFail();
            if (_store.Chat.TryGetValue(_player.ActiveInstance, out List<JObject> chat))
            {
                foreach (JObject message in chat) ((JArray)data["messageList"]).Add(message);
            }
            return data;
        }

        /// <summary>The answer names what the player chose (the task, challenge or item the request names); the rest is the data file's.</summary>
        private static Func<JObject, JObject, JObject> Echo(string attribute)
        {
            // Nothing is recorded, so the same task, daily reward, challenge reward or item can be
            // collected again and again with the same answer, where a backend keeping the player's
            // progress would hold each collection.
            return (request, data) =>
            {
                if (request[attribute] != null) data[attribute] = request[attribute];
                return data;
            };
        }

        /// <summary>The item the request names: its itemData, its itemID and level, or its equipmentID in the player's squads (those kept, then the data file's).</summary>
        private JObject RequestedItem(JObject request)
        {
            if (request["itemData"] is JObject item) return item;
            string equipmentId = (string)request["equipmentID"];
            if (equipmentId == null) return new JObject { { "itemID", request["itemID"] }, { "level", request["level"] } };
            IEnumerable<JObject> squads = (Active()?.TemplateSquads.Values ?? Enumerable.Empty<JObject>()).Append(Data("GET_CHARACTER_DATA"));
            return squads.SelectMany(s => s.DescendantsAndSelf()).OfType<JObject>().FirstOrDefault(i => (string)i["equipmentID"] == equipmentId && i["itemID"] != null)
                ?? throw new ServerError("equipmentID", "UNRECOGNISED");
        }

        /// <summary>The item sent goes from its level to the newLevel sent; the cost and the new stats are the data file's.</summary>
        private JObject LevelItem(JObject request, JObject data)
        {
            // No item changes: the answer names the new level, but the squads and data files keep
            // the old one, so the next request for the same equipmentID finds the item at its old
            // level again.
            JObject item = RequestedItem(request);
            JToken details = data["upgradeDetails"];
            details["oldItemData"]["itemID"] = details["newItemData"]["itemID"] = item["itemID"];
            details["oldItemData"]["level"] = (int?)item["level"] ?? 1;
            if (request["newLevel"] != null) details["newItemData"]["level"] = request["newLevel"];
            return data;
        }

        /// <summary>The item sent becomes its next star, as the crafting details (SYNC_METAS) name it; the cost is the data file's.</summary>
        private JObject UpgradeItem(JObject request, JObject data)
        {
            int id = (int?)RequestedItem(request)["itemID"] ?? -1;
            JObject crafting = Data("SYNC_METAS")["syncLogs"]["CraftingDetails"]["docs"]["docsAdded"].OfType<JObject>().FirstOrDefault(c => (int)c["itemID"] == id);
            int next = (int?)crafting?["nextStarRatingID"] ?? 0;
            if (next <= 0) throw new ServerError("itemID", "cannot-upgrade");
            data["craftingDetails"]["newItem"]["itemID"] = next;
            return data;
        }

        /// <summary>The itemID and level sent lose the itemCount sent from their count in the inventory data file (at least that many); the refund and rewards are the data file's.</summary>
        private JObject DismantleItem(JObject request, JObject data)
        {
            int id = (int?)request["itemID"] ?? -1;
            int level = (int?)request["level"] ?? 1;
            int count = (int?)request["itemCount"] ?? 0;
            JObject held = Data("GET_INVENTORY").Properties().SelectMany(p => p.Value.OfType<JObject>())
                .FirstOrDefault(i => (int)i["itemID"] == id && ((int?)i["level"] ?? 1) == level);
            // Nothing is taken from a held inventory, since the data file never changes: each call
            // starts from the same oldItemCount, and asking for more than is held raises it to the
            // count sent (held 2, itemCount 5: oldItemCount 5, newItemCount 0) rather than
            // failing.
            int old = Math.Max((int?)held?["itemCount"] ?? 0, count);
            data["remainingItemCount"] = new JObject { { "itemID", id }, { "level", level }, { "oldItemCount", old }, { "newItemCount", old - count } };
            return data;
        }

        /// <summary>The player's own place in a leaderboard answer is the entry with no userId; it gets the player's names.</summary>
        private JObject FillOwnPosition(JObject request, JObject data)
        {
            Character character = ActiveOrFail();
            foreach (JObject position in data["data"].OfType<JObject>().Where(p => p["userId"] == null || p["userId"].Type == JTokenType.Null))
            {
                position["userId"] = _player.Id;
                position["characterName"] = character.Name ?? _player.DisplayName;
                position["userName"] = _player.DisplayName;
                position["instance"] = _player.ActiveInstance;
            }
            return data;
        }

        /// <summary>In a battle summary the player's own side is the one with no playerID, and a winningPlayerID of null means the player won.</summary>
        private JObject FillOwnSummaries(JObject request, JObject data)
        {
            Character character = ActiveOrFail();
            foreach (JObject summary in data["battleSummaryList"].OfType<JObject>())
            {
                if (summary["winningPlayerID"] == null || summary["winningPlayerID"].Type == JTokenType.Null) summary["winningPlayerID"] = _player.Id;
                foreach (JObject side in new[] { summary["attacker"], summary["defender"] }.OfType<JObject>())
                {
                    if (side["playerID"] != null && side["playerID"].Type != JTokenType.Null) continue;
                    side["playerID"] = _player.Id;
                    side["name"] = character.Name ?? _player.DisplayName;
                }
            }
            return data;
        }

        /// <summary>Holds a new reservation for the player, valid for the data file's reservationSeconds.</summary>
        private JObject Reserve(JObject data, bool challenge)
        {
            Character character = ActiveOrFail();
            long seconds = (long?)data["reservationSeconds"] ?? 0;
            data.Remove("reservationSeconds");
            character.Reservation = new Reservation { Id = Guid.NewGuid().ToString("N"), Challenge = challenge, ExpireAt = Now() + seconds * 1000 };
            var reservation = (JObject)data["reservationData"];
            reservation["reservationID"] = character.Reservation.Id;
            reservation["expireAt"] = character.Reservation.ExpireAt;
            return data;
        }

        /// <summary>The player's reservation with the id the request names, if it has not expired.</summary>
        private Reservation LiveReservation(JObject request)
        {
            Reservation reservation = ActiveOrFail().Reservation;
            if (reservation == null || reservation.Id != (string)request["BATTLE_RESERVATION_ID"] || reservation.ExpireAt < Now())
            {
                throw new ServerError("invalid_reservation", "no such reservation");
            }
            return reservation;
        }

        private JObject CancelReservation(JObject request, JObject data)
        {
            LiveReservation(request);
            Active().Reservation = null;
            return data;
        }

        /// <summary>The opponent of an accepted challenge is a computer squad (PIBS); an arena opponent is a player's.</summary>
        private JObject GetOpponentSquad(JObject request, JObject data)
        {
            data["defensive-squad"]["isPIBS"] = LiveReservation(request).Challenge;
            return data;
        }

        /// <summary>Uses up the reservation; the battle, its result and rewards are the data file's.</summary>
        private JObject ConfirmBattle(JObject request, JObject data)
        {
            LiveReservation(request);
            Active().Reservation = null;
            return data;
        }

        /// <summary>The quest lines the player joined answer as active, the rest as the data file has them.</summary>
        private JObject GetQuestLines(JObject request, JObject data)
        {
            Character character = ActiveOrFail();
            var lines = (JObject)data["questLines"];
            foreach (JObject line in lines["openQuestLines"].OfType<JObject>().ToArray())
            {
                if (!character.JoinedQuestLines.Contains((int)line["questLineID"])) continue;
                line.Remove();
                ((JArray)lines["activeQuestLines"]).Add(Joined(line));
            }
            return data;
        }

        private JObject JoinQuestLine(JObject request, JObject data)
        {
            Character character = ActiveOrFail();
            int id = (int?)request["questLineID"] ?? -1;
            JObject line = Data("GET_QUESTLINES")["questLines"]["openQuestLines"].OfType<JObject>().FirstOrDefault(l => (int)l["questLineID"] == id);
            if (line == null || character.JoinedQuestLines.Contains(id)) throw new ServerError("questLineID", "cannot-join");
            character.JoinedQuestLines.Add(id);
            data["questLineJoined"] = true;
            data["questLineAdded"] = Joined(line);
            return data;
        }

        /// <summary>The quest asked for, as the quest lines data file has it, now open; the data file's answer if it has no such quest.</summary>
        private JObject UnlockQuest(JObject request, JObject data)
        {
            JObject quest = Data("GET_QUESTLINES")["questLines"].Children<JProperty>().SelectMany(p => p.Value.OfType<JObject>())
                .Where(l => (int)l["questLineID"] == ((int?)request["questLineID"] ?? -1))
                .SelectMany(l => l["quests"].Children<JProperty>().Select(q => (JObject)q.Value))
                .FirstOrDefault(q => (int)q["questID"] == ((int?)request["questID"] ?? -1));
            if (quest == null) return data;
            quest["open"] = true;
            data["newQuestDetails"] = quest;
            return data;
        }

        private static JObject Joined(JObject line)
        {
            line["state"] = "active";
            line["currentIndex"] = 0;
            return line;
        }

        /// <summary>
        /// A product sold for soft currency completes at once with its content; a store product stays pending until the
        /// store takes the payment (PROCESS_PURCHASE).
        /// </summary>
        private JObject InitiatePurchase(JObject request, JObject data)
        {
            string productId = (string)request["productId"];
            JObject product = Data("GET_PRODUCT_LIST")["products"].OfType<JObject>().FirstOrDefault(p => (string)p["productId"] == productId);
            if (product == null) throw new ServerError("productId", "UNRECOGNISED");
            bool store = (bool?)product["isStoreProduct"] ?? false;
            data["result"] = store ? "Pending" : "Completed";
            data["transactionId"] = Guid.NewGuid().ToString("N");
            // The content is only named in the answer; no soft currency is taken and nothing is
            // added to any inventory the server keeps.
            if (!store) data["content"] = product["content"];
            return data;
        }

        /// <summary>No store receipt can be validated here, so no payment is ever taken as made.</summary>
        private JObject ProcessPurchase(JObject request, JObject data)
        {
            throw new ServerError("purchase-validation-failed", "the receipt could not be validated");
        }

        /// <summary>A source opened with its free timer is claimed now; the details answer back when each source was last claimed.</summary>
        private JObject OpenSource(JObject request, JObject data)
        {
            if ((string)request["currencyType"] == "TIMER") ActiveOrFail().SourcesClaimed[(int)request["sourceID"]] = Now();
            return data;
        }

        private JObject GetSourceDetails(JObject request, JObject data)
        {
            Character character = ActiveOrFail();
            foreach (JObject source in data["sourceList"].OfType<JObject>())
            {
                if (character.SourcesClaimed.TryGetValue((int)source["sourceID"], out long claimed)) source["lastClaimed"] = claimed;
            }
            return data;
        }

        /// <summary>A new character; it becomes the active one only for an account that has none (the player switches to others).</summary>
        private void AddCharacter(Account account, string instance, string name)
        {
            account.Characters[instance] = new Character { Name = name, Created = Now() };
            account.ActiveInstance = account.ActiveInstance ?? instance;
        }

        private Character Active()
        {
            return _player.ActiveInstance != null && _player.Characters.TryGetValue(_player.ActiveInstance, out Character c) ? c : null;
        }

        private Character ActiveOrFail()
        {
            return Active() ?? throw new ServerError("invalid-player-account", "no active character");
        }

        /// <summary>One overview a character: the GET_PLAYER_INSTANCES data file's first entry, with the character's name and server.</summary>
        private IEnumerable<JObject> Overviews()
        {
            var template = (JObject)Data("GET_PLAYER_INSTANCES")["playerInstances"][0];
            foreach (KeyValuePair<string, Character> c in _player.Characters)
            {
                var overview = (JObject)template.DeepClone();
                overview["displayName"] = c.Value.Name;
                overview["instanceInfo"] = Instance(c.Key);
                yield return overview;
            }
        }

        /// <summary>The servers are the GET_INSTANCE_SEGMENTS data file's instance_segments.</summary>
        private JObject Instance(string instanceId)
        {
            return Data("GET_INSTANCE_SEGMENTS")["instance_segments"].OfType<JObject>().FirstOrDefault(s => (string)s["instanceID"] == instanceId);
        }

        private string FirstInstance(string segment)
        {
            JObject[] all = Data("GET_INSTANCE_SEGMENTS")["instance_segments"].OfType<JObject>().ToArray();
            return (string)(all.FirstOrDefault(s => segment != null && (string)s["segment"] == segment) ?? all.First())["instanceID"];
        }

        private static bool Flag(Account account, string name)
        {
            return account.Flags.TryGetValue(name, out bool value) && value;
        }

        private string DataFile(string key)
        {
            return Path.Combine(DataFolder, key + ".json");
        }

        private JObject Data(string key)
        {
            return JObject.Parse(File.ReadAllText(DataFile(key)));
        }

        private void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_storeFile));
            File.WriteAllText(_storeFile, JsonConvert.SerializeObject(_store, Formatting.Indented));
        }

        private static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
    }
}
