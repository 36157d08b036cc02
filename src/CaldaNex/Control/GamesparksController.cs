/*
 * Wraps the GameSparks SDK in typed request methods whose responses come back through callbacks
 * and SignalBus signals. Each public request method builds an SDK request and hands it to
 * SendRequest. SendRequest checks the feature controller, then starts a coroutine that fires a
 * loading signal, waits until GS is available and queues the send on _requestQueue. CheckQueue
 * sends at most one queued request every half second. Responses either go straight to the caller
 * or are parsed from ScriptData JSON on a worker thread and then handed back through
 * _deserializedResponseQueue, which CheckQueue drains. Three queues, a ManualResetEvent and the
 * reconnect and timeout flags are the state these paths share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using CaldaNex.Interfaces;
using CaldaNex.Tools;
using CaldaNex.Data;
using CaldaNex.Data.Characters;
using CaldaNex.Data.Common;
using CaldaNex.Data.Equipment;
using CaldaNex.Data.Leaderboards;
using CaldaNex.Data.Responses;
using CaldaNex.Data.Shop;
using CaldaNex.Data.Signals;
using CaldaNex.Data.Squads;
using CaldaNex.Data.UI;
using CaldaNex.Extensions;
using static CaldaNex.UI.Popup.Blocker;
using GameSparks.Api;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using MovementEffects;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;

namespace CaldaNex.Control
{
    public class GamesparksController
    {
        /// <summary>
        /// Json.NET calls this for each error met while reading or writing JSON with _jsonSettings.
        /// It logs only the member path and does not mark the error handled, so Json.NET still
        /// throws, and the catch in Deserialize turns that into a failed_deserialization error.
        /// </summary>
        private static void Error(object sender, Newtonsoft.Json.Serialization.ErrorEventArgs errorEventArgs)
        {
            Debug.LogError(errorEventArgs.ErrorContext.Path);
        }

        /// <summary>
        /// Shared by Deserialize and by the request builders that serialize pilot locations, squads
        /// and units. When writing, null members are left out of the JSON. When reading, a JSON
        /// null leaves the member at its default value.
        /// </summary>
        private readonly Newtonsoft.Json.JsonSerializerSettings _jsonSettings = new Newtonsoft.Json.JsonSerializerSettings
        {
            Error = Error,
            NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore
        };

        /// <summary>
        /// Request rate limit used by CheckQueue through TimeBetweenMessages.
        /// </summary>
        private readonly int messagesPerMinute = 120;

        /// <summary>
        /// Seconds between two sends from _requestQueue: 60 / 120 = 0.5 s.
        /// </summary>
        private float TimeBetweenMessages
        {
            get
            {
                return 60f / messagesPerMinute;
            }
        }

        private readonly SignalBus _signalBus;
        private readonly ICoroutineController _coroutineHelper;
        private readonly GameSparksUnity _gameSparksUnity;

        /// <summary>
        /// Results parsed by the worker thread, each wrapped as an action that runs the caller's
        /// callback. The worker fills it and CheckQueue drains it, both while holding a lock on the
        /// queue itself.
        /// </summary>
        private readonly Queue<Action> _deserializedResponseQueue;
        /// <summary>
        /// Parse jobs for the worker thread. OnRequestReceived fills it and BackgroundThread
        /// empties it, both while holding a lock on this queue.
        /// </summary>
        private readonly Queue<Action> _deserializeQueue;
        /// <summary>
        /// Deferred request sends. Only ConnectionCheckAndSendRequest adds to it and only
        /// CheckQueue removes from it, and neither takes a lock.
        /// </summary>
        private readonly Queue<Action> _requestQueue;

        private readonly Thread _backgroundWorkerThread;
        /// <summary>
        /// Signals that _deserializeQueue has items. It is set right after an enqueue and reset
        /// when the worker takes the last item, both under the queue's lock. That keeps "set" and
        /// "queue not empty" true together, so the worker's Dequeue does not meet an empty queue.
        /// </summary>
        private readonly ManualResetEvent _workAvailable = new ManualResetEvent(false);

        /// <summary>
        /// Filled by field injection, so it can still be null inside the constructor. SendRequest
        /// skips the feature check while it is null.
        /// </summary>
        [Inject] private readonly IFeatureController _featureController;

        /// <summary>
        /// True while some request coroutine is looping on GS.Reconnect. Other request coroutines
        /// wait in 2.5 s steps until it clears.
        /// </summary>
        private bool attemptingReconnect;
        private string error = string.Empty;
        private DateTime lastMessageTime;
        /// <summary>
        /// Set when a request had to wait for a reconnect. Each response overwrites it through
        /// GSDataErrorHelper.GetErrors. While it is true, new requests get a 25 s maximum response
        /// time.
        /// </summary>
        private bool experiencedTimeout = false;
        /// <summary>
        /// Time each request was started, keyed by the name of the caller's response type. Two
        /// requests in flight with the same response type share one entry, and the later start time
        /// wins. Entries are never removed, only overwritten.
        /// </summary>
        private Dictionary<string, DateTime> requestSendTimes = new Dictionary<string, DateTime>();

        /// <summary>
        /// All three queues are created before CheckQueue starts and before the worker thread
        /// starts, because both loops read them at once. persistentCounter and RequestBreaker are
        /// optional and are not stored.
        /// </summary>
        [Inject]
        public GamesparksController(SignalBus signalBus, FusionGameSparksUnity gameSparksUnity, ICoroutineController coroutineHelper, [InjectOptional] PersistentCounter persistentCounter, [InjectOptional] RequestBreaker RequestBreaker)
        {
            _deserializeQueue = new Queue<Action>();

            // A background thread does not keep the process alive. It runs BackgroundThread for
            // the lifetime of the process.
            _backgroundWorkerThread = new Thread(BackgroundThread)
            {
                IsBackground = true,
                Name = "GSC Worker Thread"
            };

            this._signalBus = signalBus;
            this._coroutineHelper = coroutineHelper;

            this._gameSparksUnity = gameSparksUnity;
            _gameSparksUnity.transform.localScale = Vector3.one;

            _deserializedResponseQueue = new Queue<Action>();
            _requestQueue = new Queue<Action>();

            // The coroutine and the thread are started last, after every field they touch has been
            // assigned.
            _coroutineHelper.RunCoroutine(CheckQueue());

            _backgroundWorkerThread.Start();
        }

        /// <summary>
        /// Runs once per frame. If a request is waiting and the timer has run out, it sends one
        /// request and restarts the timer at 0.5 s. It then runs every parsed response that is
        /// ready. At 60 frames per second, about 30 frames pass between two sends, so ten queued
        /// requests take roughly 4.5 s to all go out.
        /// </summary>
        private IEnumerator<float> CheckQueue()
        {
            var timer = 0f;

            while (true)
            {
                // Only one request is sent per frame, even when several are waiting and the timer
                // has expired.
                if (_requestQueue.Count > 0 && timer <= 0.0f)
                {
                    var action = _requestQueue.Dequeue();
                    action?.Invoke();
                    timer = TimeBetweenMessages;
                }

                // The timer also counts down while nothing is queued, so after a quiet spell the
                // next request goes out on the first frame it is seen.
                timer -= Timing.DeltaTime;

                // Count is read without the lock as a cheap check. The actual drain happens under
                // the lock, and the callbacks run while it is held, so the worker cannot post new
                // results until they return.
                if (_deserializedResponseQueue.Count > 0)
                {
                    lock (_deserializedResponseQueue)
                    {
                        while (_deserializedResponseQueue.Count > 0)
                        {
                            var action = _deserializedResponseQueue.Dequeue();

                            action?.Invoke();
                        }
                    }
                }

                yield return Timing.WaitForOneFrame;
            }
        }

        /// <summary>
        /// Waits on _workAvailable, takes one job under the queue lock, and runs it outside the
        /// lock. That way OnRequestReceived can keep adding jobs while a long parse is running. The
        /// event is reset only once the queue has been emptied, so the loop keeps going without
        /// blocking while work remains.
        /// </summary>
        private void BackgroundThread()
        {
            while (true)
            {
                _workAvailable.WaitOne();
                Action action;

                lock (_deserializeQueue)
                {
                    action = _deserializeQueue.Dequeue();

                    if (_deserializeQueue.Count == 0)
                    {
                        _workAvailable.Reset();
                    }
                }

                // The job is normally a call to Deserialize, which posts its result to
                // _deserializedResponseQueue for CheckQueue to run.
                action?.Invoke();
            }
        }

        /// <summary>
        /// Disconnects the static GS session. It does not touch the queues, the worker thread or
        /// the CheckQueue coroutine.
        /// </summary>
        public void Dispose()
        {
            GS.Disconnect();
        }

        /// <summary>
        /// T is the SDK request type, TZ is its SDK response type, and TY is the type the caller
        /// wants in onSuccess. When TY is not TZ, the response's ScriptData JSON is parsed into TY.
        /// A disabled feature fails at once with code "featureDisabled": no loading signal is fired
        /// and nothing is queued. If onError is null as well, the call simply does nothing.
        /// </summary>
        private void SendRequest<T, TY, TZ>(Action<TY> onSuccess, Action<GSError> onError, GSTypedRequest<T, TZ> request, bool showBlocker = true) where T : GSTypedRequest<T, TZ> where TZ : GSTypedResponse
        {
            if (_featureController != null)
            {
                if (!_featureController.FeatureActive<T, TZ>(request))
                {
                    onError?.Invoke(new GSError {Code = "featureDisabled"});

                    return;
                }
            }

            _coroutineHelper.RunCoroutine(ConnectionCheckAndSendRequest(onSuccess, onError, request, showBlocker));
        }

        /// <summary>
        /// Fires the loading signal and records the start time. It waits out any reconnect already
        /// running, reconnects if needed, and then queues the actual Send for CheckQueue. The
        /// fourth argument of the signal is the inverse of showBlocker.
        /// </summary>
        private IEnumerator<float> ConnectionCheckAndSendRequest<T, TY, TZ>(Action<TY> onSuccess, Action<GSError> onError, GSTypedRequest<T, TZ> request, bool showBlocker) where T : GSTypedRequest<T, TZ> where TZ : GSTypedResponse
        {
            // Fired before any wait, so listeners see the loading state even while the client is
            // offline.
            _signalBus.Fire(new Signal(Source.GameSparks, Status.Loading, typeof(T).Name, !showBlocker, true));

            // The key is the caller's response type name (TY). OnRequestReceived looks it up by
            // that same type.
            if (requestSendTimes.ContainsKey(typeof(TY).Name))
            {
                requestSendTimes[typeof(TY).Name] = DateTime.Now;
            }
            else
            {
                requestSendTimes.Add(typeof(TY).Name, DateTime.Now);
            }

            while (attemptingReconnect) yield return Timing.WaitForSeconds(2.5f);

            // Calls GS.Reconnect again every 2.5 s until GS reports it is available. Raising
            // experiencedTimeout here is what later lengthens the response timeout.
            while (!GS.Available)
            {
                GS.Reconnect();
                attemptingReconnect = true;
                experiencedTimeout = true;

                yield return Timing.WaitForSeconds(2.5f);
            }

            // Cleared by whichever coroutine leaves the reconnect loop. The others still waiting
            // notice it within 2.5 s.
            attemptingReconnect = false;

            if (experiencedTimeout)
            {
                // 25000 ms, that is 25 s. This applies for as long as experiencedTimeout stays
                // true, which lasts until a response's GetErrors result clears it.
                request.SetMaxResponseTimeInMillis(25000);
            }

            // The send is deferred, so the recorded start time also counts the time the request
            // waits here for the rate limit. Inside the lambda, OnRequestReceived is called with
            // the SDK response type first and the caller's type second.
            _requestQueue.Enqueue(() => { request.Send((TZ x) => OnRequestReceived(x, onSuccess, onError)); });
        }

        /// <summary>
        /// Here the type parameter names are swapped compared with SendRequest: TY is the SDK
        /// response and T is the caller's type. The method reports timing, turns errors into
        /// signals or popups, and either passes the response on directly or queues it for parsing.
        /// </summary>
        private void OnRequestReceived<TY, T>(TY response, Action<T> onSuccess, Action<GSError> onError) where TY : GSTypedResponse
        {
            if (!requestSendTimes.TryGetValue(typeof(T).Name, out var requestTime))
            {
                Debug.LogError("Response received without matching request.");
            }
            else
            {
                // check for server timing event key and apply to response
                if (response.ScriptData?.BaseData != null && response.ScriptData.BaseData.ContainsKey("eventKey"))
                {
                    // For example, started at 10.000 s and answered at 11.250 s gives 1250 ms.
                    // That figure includes any reconnect wait and any time spent in the request
                    // queue.
                    var responseDiff = DateTime.Now - requestTime;
                    _signalBus.Fire(new ReportAnalyticsGSTimingSignal(response.ScriptData.BaseData["eventKey"].ToString(), responseDiff.TotalMilliseconds));
                }
            }

            // GetErrors also writes experiencedTimeout, so every response, whether it succeeds or
            // fails, can turn the longer timeout on or off.
            if (GSDataErrorHelper.GetErrors(response, out var errors, out experiencedTimeout))
            {
                if (onError == null)
                {
                    // When there is no error handler, the first error is shown in a notice popup
                    // with an Ok button.
                    var signal = new CaldaNex.UI.Popup.NoticePopup.Signal(ButtonTextId.Ok, errors.First());
                    _signalBus.Fire(signal);
                }
                else
                {
                    // When there is an error handler, every error is reported to analytics instead
                    // of the popup being shown.
                    foreach (var error in errors)
                    {
                        _signalBus.Fire(new ReportAnalyticsGSErrorSignal(error.Code, error.Message));
                    }
                }

                // The caller's handler gets only the first error, and a Failed signal follows in
                // both branches.
                onError?.Invoke(errors.First());
                _signalBus.Fire(new Signal(Source.GameSparks, Status.Failed, typeof(T).Name, false, true));
            }
            else
            {
                // The caller asked for the SDK response type itself, so the response is handed
                // over at once on the calling thread, with no JSON parsing. CheckResponsePayloads
                // is not run on this path.
                if (typeof(T) == typeof(TY))
                {
                    onSuccess?.Invoke((T) Convert.ChangeType(response, typeof(T)));
                    _signalBus.Fire(new Signal(Source.GameSparks, Status.Complete, typeof(T).Name, false, true));
                }
                else
                {
                    // The caller's type must be built from ScriptData JSON, so a response without
                    // ScriptData fails with code "no-script-data".
                    if (response.ScriptData == null)
                    {
                        onError?.Invoke(new GSError {Code = "no-script-data", Message = "no-script-data"});
                        _signalBus.Fire(new Signal(Source.GameSparks, Status.Failed, typeof(T).Name, false, true));
                    }
                    else
                    {
                        lock (_deserializeQueue)
                        {
                            // The job runs on the worker thread. Its callbacks are not invoked
                            // there; Deserialize wraps them and posts them back to CheckQueue.
                            _deserializeQueue.Enqueue(() =>
                            {
                                Deserialize<T>(x =>
                                {
                                    onSuccess?.Invoke(x);
                                    _signalBus.Fire(new Signal(Source.GameSparks, Status.Complete, typeof(T).Name, false, true));
                                }, response.ScriptData.JSON, x =>
                                {
                                    onError?.Invoke(x);
                                    _signalBus.Fire(new Signal(Source.GameSparks, Status.Failed, typeof(T).Name, false, true));
                                });
                            });

                            // Set is called while the lock is still held, so the worker cannot
                            // reset the event between this enqueue and the signal.
                            _workAvailable.Set();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reconnects GS, then suspends as a Unity coroutine until GS reports it is available.
        /// </summary>
        private IEnumerator CheckConnection()
        {
            GS.Reconnect();
            yield return new WaitUntil(() => GS.Available);
        }

        /// <summary>
        /// Called on the worker thread. It parses json into T with _jsonSettings and posts either
        /// the success callback or the error callback to _deserializedResponseQueue, so that both
        /// run inside CheckQueue. Any exception, whether from a malformed payload, a type mismatch
        /// or forceFailOnDeserialize, becomes a GSError with code "failed_deserialization". The
        /// exception and the raw JSON are logged when that error is delivered.
        /// </summary>
        private void Deserialize<T>(Action<T> callback, string json, Action<GSError> onError, bool forceFailOnDeserialize = false)
        {
            try
            {
                if (forceFailOnDeserialize) throw new Exception("forced throw");

                var data = JsonConvert.DeserializeObject<T>(json, _jsonSettings);
                // If T does not derive from GSResponse, this is null, and CheckResponsePayloads
                // then fires nothing.
                var response = data as GSResponse;

                var action = new Action(() =>
                {
                    // The caller's callback runs first. The payload signals from
                    // CheckResponsePayloads follow in the same pass, and the balance signal is
                    // tagged with the literal text "T".
                    callback?.Invoke(data);

                    CheckResponsePayloads(response, "T");
                });

                lock (_deserializedResponseQueue)
                {
                    _deserializedResponseQueue.Enqueue(action);
                }
            }
            catch (Exception e)
            {
                // The error is posted through the same queue as successful results, so handlers
                // for both outcomes run in CheckQueue.
                lock (_deserializedResponseQueue)
                {
                    _deserializedResponseQueue.Enqueue(() =>
                    {
                        onError?.Invoke(new GSError {Code = "failed_deserialization", Message = "failed_deserialization_message"});
                        Debug.LogError(e + Environment.NewLine + json);
                    });
                }
            }
        }

        /// <summary>
        /// Fires extra signals carried on any parsed response, using three independent checks. A
        /// mission signal fires if any of the daily task, general task or quest objective fields is
        /// set. The level data object is fired as its own signal. A balance signal fires only when
        /// before, after and delta are all present. Returns false only for a null response.
        /// </summary>
        private bool CheckResponsePayloads(GSResponse response, string nameOfResponse)
        {
            if (response == null) return false;

            if (response.DailyTaskUpdated != null || response.GeneralTaskUpdated != null || response.QuestObjectiveUpdated != null)
            {
                _signalBus.Fire(new MissionProgressChangedSignal
                {
                    dailyTaskUpdated = response.DailyTaskUpdated,
                    generalTaskUpdated = response.GeneralTaskUpdated,
                    QuestObjectiveUpdated = response.QuestObjectiveUpdated
                });
            }

            if (response?.LevelData != null)
            {
                var levelData = response.LevelData;
                _signalBus.Fire(levelData);
            }

            if (response.BalanceBefore != null && response.BalanceAfter != null && response.DeltaBalance != null)
            {
                _signalBus.Fire(new BalanceTransactionSignal(response.BalanceAfter, response.BalanceBefore, response.DeltaBalance, nameOfResponse));
            }

            return true;
        }

        /// <summary>
        /// Builds GSRequestData by reflection from the object's public fields. Fields that are null
        /// or marked NonSerialized are skipped. Branches are tried in order and the first match
        /// wins. Lists of other types and arrays are converted one element at a time by recursion,
        /// and other class fields become nested objects. A field that matches no branch, such as an
        /// enum or a decimal, is left out. For example, {string name="a"; int level=3; int[]
        /// ids={1,2}} gives name "a", level 3 and ids [1,2].
        /// </summary>
        public static GSRequestData ObjectToGSData(object obj)
        {
            var gsdata = new GSRequestData();

            foreach (var i in obj.GetType().GetFields())
            {
                // GetValue is read once per check, so a field whose value is null is skipped
                // before any branch could throw on it.
                if (i.IsNotSerialized || i.GetValue(obj) == null) continue;

                if (i.FieldType == typeof(string))
                {
                    gsdata.AddString(i.Name, i.GetValue(obj).ToString());
                }
                else if (i.FieldType == typeof(bool))
                {
                    gsdata.AddBoolean(i.Name, bool.Parse(i.GetValue(obj).ToString()));
                }
                else if (i.FieldType == typeof(int))
                {
                    gsdata.AddNumber(i.Name, (int) i.GetValue(obj));
                }
                else if (i.FieldType == typeof(long))
                {
                    gsdata.AddNumber(i.Name, (long) i.GetValue(obj));
                }
                else if (i.FieldType == typeof(float) || i.GetValue(obj).GetType() == typeof(double))
                {
                    gsdata.AddNumber(i.Name, double.Parse(i.GetValue(obj).ToString()));
                }
                else if (i.FieldType == typeof(List<string>) || (i.GetValue(obj).GetType() == typeof(string[])))
                {
                    gsdata.AddStringList(i.Name, i.FieldType == typeof(List<string>) ? i.GetValue(obj) as List<string> : new List<string>(i.GetValue(obj) as string[]));
                }
                else if (i.FieldType == typeof(List<int>) || (i.GetValue(obj).GetType() == typeof(int[])))
                {
                    gsdata.AddNumberList(i.Name, i.FieldType == typeof(List<int>) ? i.GetValue(obj) as List<int> : new List<int>(i.GetValue(obj) as int[]));
                }
                else if (i.FieldType == typeof(List<float>) || (i.GetValue(obj).GetType() == typeof(float[])))
                {
                    gsdata.AddNumberList(i.Name, i.FieldType == typeof(List<float>) ? i.GetValue(obj) as List<float> : new List<float>(i.GetValue(obj) as float[]));
                }
                else if (i.FieldType == typeof(DateTime))
                {
                    gsdata.AddDate(i.Name, (DateTime) i.GetValue(obj));
                }
                else if (i.FieldType.IsGenericType && i.FieldType.GetGenericTypeDefinition() == typeof(List<>) || i.FieldType.IsArray)
                {
                    var list = new List<GSData>();

                    foreach (var item in i.GetValue(obj) as System.Collections.IList)
                    {
                        list.Add((GSData) ObjectToGSData(item));
                    }

                    gsdata.AddObjectList(i.Name, list);
                }
                else if (i.FieldType.IsClass && !i.FieldType.IsGenericType)
                {
                    gsdata.AddObject(i.Name, (GSData) ObjectToGSData(i.GetValue(obj)));
                }
                else if (i.FieldType.IsClass && !i.FieldType.IsGenericType && !i.FieldType.IsArray)
                {
                    gsdata.AddObject(i.Name, (GSData) ObjectToGSData(i.GetValue(obj)));
                }
                else if (i.FieldType.IsClass)
                {
                    gsdata.AddObject(i.Name, (GSData) ObjectToGSData(i.GetValue(obj)));
                }
            }

            return gsdata;
        }

        /// <summary>
        /// amount becomes the entryCount on the arena leaderboard.
        /// </summary>
        public void GetOpponents(Action<GetOpponentsResponse> aCallback, int amount, Action<GSError> onError = null)
        {
            var requestGetTopX = new LogEventRequest_GET_OPPONENTS()
                    .Set_entryCount(amount)
                    .Set_leaderboardShortCode("arenaLeaderboard")
                ;
            SendRequest(aCallback, onError, requestGetTopX);
        }

        /// <summary>
        /// The entry count is fixed at 25. The instance argument is not put on the request.
        /// </summary>
        public void GetLeaderboardTop25(Action<GetTopXResponse> aCallback, string instance, Action<GSError> onError = null)
        {
            var requestGetTopX = new LogEventRequest_GET_TOPX()
                    .Set_entryCount(25)
                    .Set_leaderboardShortCode("arenaLeaderboard")
                ;
            SendRequest(aCallback, onError, requestGetTopX);
        }

        public void RequestBattle(Action<RequestBattleResponse> aCallback, string aPlayerID, long aOpponentRank, Action<GSError> onError = null)
        {
            var requestBattle = new LogEventRequest_REQUEST_BATTLE()
                    .Set_LB_SHORT_CODE("arenaLeaderboard")
                    .Set_OPP_PLAYER_ID(aPlayerID)
                    .Set_OPP_PLAYER_RANK(aOpponentRank)
                ;
            SendRequest(aCallback, onError, requestBattle);
        }

        public void CancelBattleReservation(Action<CancelBattleReservationResponse> aCallback, Action<GSError> onError, string reservation)
        {
            var requestCancel = new LogEventRequest_CANCEL_BATTLE_RESERVATION()
                .Set_BATTLE_RESERVATION_ID(reservation);
            SendRequest(aCallback, onError, requestCancel);
        }

        /// <summary>
        /// returnJSON is sent as the string "true", not as a boolean.
        /// </summary>
        public void ConfirmBattleStart(string reservationID, Action<ConfirmBattleStartResponse> aCallback, Action<GSError> onError = null)
        {
            var requestConfirmStart = new LogEventRequest_CONFIRM_BATTLE_START()
                    .Set_returnJSON("true")
                    .Set_BATTLE_RESERVATION_ID(reservationID)
                ;
            SendRequest(aCallback, onError, requestConfirmStart);
        }

        public void GetBattle(Action<GetBattleResponse> aCallback, Action<GSError> onError, string activeBattleID, int options = 0)
        {
            var requestBattle = new LogEventRequest_GET_BATTLE()
                    .Set_BATTLE_ID(activeBattleID)
                    .Set_BATTLE_OPTIONS(options)
                ;
            SendRequest(aCallback, onError, requestBattle);
        }

        public void GetBattleSummaryList(Action<GetBattleSummaryListResponse> aCallback, Action<GSError> onError = null)
        {
            var request = new LogEventRequest_GET_BATTLE_SUMMARY_LIST();
            SendRequest(aCallback, onError, request);
        }

        public void GetSynclogList(Action<GetSynclogListResponse> aCallback, Action<GSError> onError = null)
        {
            var request = new LogEventRequest_GET_SYNCLOG_LIST();
            SendRequest(aCallback, onError, request);
        }

        /// <summary>
        /// Each collection is converted with ObjectToGSData and sent as the meta list. An empty
        /// list sends an empty meta list. A null list throws before anything is queued.
        /// </summary>
        public void SyncMetas(Action<SyncMetasResponse> aCallback, List<MetaCollectionVersion> collections, Action<GSError> onError = null)
        {
            var request = new LogEventRequest_SYNC_METAS();
            var metaData = new GSRequestData();
            var meta = new List<GSData>();

            foreach (var collection in collections)
            {
                meta.Add((GSData) ObjectToGSData(collection));
            }

            request.SetMeta(meta);
            SendRequest(aCallback, onError, request);
        }

        public void GetInventory(Action<GetInventoryResponse> aCallback, Action<GSError> onError)
        {
            var request = new LogEventRequest_GET_INVENTORY();
            SendRequest(aCallback, onError, request);
        }

        public void GetItem(Action<GetItemResponse> aCallback, Action<GSError> onError, int aItem)
        {
            var request = new LogEventRequest_GET_ITEM()
                    .Set_itemID(aItem)
                ;
            SendRequest(aCallback, onError, request);
        }

        public void GetAllGameItems(Action<GetAllItemsResponse> aCallback, Action<GSError> onError)
        {
            var request = new LogEventRequest_GET_ALL_ITEMS();
            SendRequest(aCallback, onError, request);
        }

        public void GetStatsModifier(Action<GetStatModifierResponse> aCallback, Action<GSError> onError, long aModifierID)
        {
            var request = new LogEventRequest_GET_STAT_MODIFIER()
                    .Set_modifierID(aModifierID)
                ;
            SendRequest(aCallback, onError, request);
        }

        public void GetBaseStats(Action<GetBaseStatsResponse> aCallback, Action<GSError> onError, int statsId)
        {
            var request = new LogEventRequest_GET_BASE_STATS()
                    .Set_statsID(statsId)
                ;
            SendRequest(aCallback, onError, request);
        }

        /// <summary>
        /// The list is sent as a JSON string built with _jsonSettings, so null members are left
        /// out.
        /// </summary>
        public void GetPilotPositions(Action<GetGridForPilotResponse> aCallback, Action<GSError> onError, List<PilotIdGridIdData> pilotIdGridIdDatas)
        {
            var request = new LogEventRequest_GET_GRID_FOR_PILOT();
            var json = JsonConvert.SerializeObject(pilotIdGridIdDatas, _jsonSettings);
            request.Set_pilotLocations(json);
            SendRequest(aCallback, onError, request);
        }

        public void GetGridInfo(Action<GetGridResponse> aCallback, Action<GSError> onError, int mapId)
        {
            var request = new LogEventRequest_GET_GRID()
                    .Set_gridID(mapId)
                ;
            SendRequest(aCallback, onError, request);
        }

        /// <summary>
        /// Uses the equipment id unless it is blank or starts with "temp_", ignoring case. In that
        /// case the item id is used, or -1 when Id is null. For example, "TEMP_7" falls back to the
        /// item id.
        /// </summary>
        public void UpgradeItem(Action<UpgradeItemResponse> aCallback, Action<GSError> onError, ItemData itemData)
        {
            var request = new LogEventRequest_UPGRADE_ITEM();

            if (!string.IsNullOrWhiteSpace(itemData.EquipmentId) && !itemData.EquipmentId.StartsWith("temp_", StringComparison.OrdinalIgnoreCase))
            {
                request.Set_equipmentID(itemData.EquipmentId);
            }
            else
            {
                request.Set_itemID(itemData.Id.GetValueOrDefault(-1));
            }

            SendRequest(aCallback, onError, request);
        }

        /// <summary>
        /// Id.Value throws InvalidOperationException when Id is null. The id is sent as a string.
        /// </summary>
        public void GetItemUpgradeCost(Action<GetItemUpgradeCostResponse> aCallback, Action<GSError> onError, ItemData itemData)
        {
            var request = new LogChallengeEventRequest_GET_ITEM_UPGRADE_COST();
            request.Set_itemID(itemData.Id.Value.ToString());
            SendRequest(aCallback, onError, request);
        }

        /// <summary>
        /// This check uses the prefix "temp" without an underscore, so an id such as "tempX" takes
        /// the item-data path here but the equipment-id path in UpgradeItem. The item-data path
        /// sends the item id and the current level as a nested object. newLevel is set on both
        /// paths.
        /// </summary>
        public void LevelItem(Action<LevelItemResponse> aCallback, Action<GSError> onError, ItemData itemData, int level)
        {
            var request = new LogEventRequest_LEVEL_ITEM();

            if (!string.IsNullOrWhiteSpace(itemData.EquipmentId) && !itemData.EquipmentId.StartsWith("temp", StringComparison.OrdinalIgnoreCase) )
            {
                request.Set_equipmentID(itemData.EquipmentId);
            }
            else
            {
                var data = new GSData(new Dictionary<string, object>
                {
                    {"itemID", itemData.Id},
                    {"level", itemData.Level}
                });

                request.Set_itemData(data);
            }

            request.Set_newLevel(level);

            SendRequest(aCallback, onError, request);
        }

        /// <summary>
        /// The current level falls back to 1 when it is null. Id.Value throws when Id is null.
        /// </summary>
        public void GetItemLevelingCost(Action<GetItemLevelCostResponse> aCallback, Action<GSError> onError, ItemData itemData, int level)
        {
            var request = new LogEventRequest_GET_ITEM_LEVEL_COST();
            request.Set_currentLevel(itemData.Level.GetValueOrDefault(1));
            request.Set_itemID(itemData.Id.Value);
            request.Set_newLevel(level);
            SendRequest(aCallback, onError, request);
        }

        public void UnlockUniqueItem(Action<UnlockUniqueItemResponse> aCallback, Action<GSError> onError, ItemData itemData)
        {
            var request = new LogEventRequest_UNLOCK_UNIQUE_ITEM();
            request.Set_itemID(itemData.Id.Value);
            SendRequest(aCallback, onError, request);
        }

        public void GetUniqueItems(Action<GetUniqueItemsResponse> aCallback, Action<GSError> onError)
        {
            var request = new LogEventRequest_GET_UNIQUE_ITEMS();
            request.Set_includeLocked("true");
            request.Set_type("both");
            SendRequest(aCallback, onError, request);
        }

        /// <summary>
        /// Level, Count and Id must all have values, or .Value throws before the request is sent.
        /// </summary>
        public void DismantleItems(ItemData item, Action<DismantleItemResponse> aCallback, Action<GSError> onError = null)
        {
            var request = new LogEventRequest_DISMANTLE_ITEM();
            request.Set_level(item.Level.Value);
            request.Set_itemCount(item.Count.Value);
            request.Set_itemID(item.Id.Value);
            SendRequest(aCallback, onError, request);
        }

        /// <summary>
        /// With no error handler, a failure shows a notice popup with the first error (see
        /// OnRequestReceived).
        /// </summary>
        public void GetDailiyHighlights(Action<GetDailyHighlightsResponse> onComplete)
        {
            var request = new LogEventRequest_GET_DAILY_HIGHLIGHTS();

            SendRequest(onComplete, null, request);
        }

        /// <summary>
        /// Writes the message's raw JSON to the Unity log.
        /// </summary>
        private void HandleMessage(GSMessage obj)
        {
            Debug.Log(obj.JSONString);
        }

        public void GetChatHistory(Action<GetInstanceChatHistoryResponse> onComplete)
        {
            var request = new LogEventRequest_GET_INSTANCE_CHAT_HISTORY();

            SendRequest(onComplete, null, request);
        }

        public void SendChatMessage(string message)
        {
            var request = new LogEventRequest_SEND_INSTANCE_CHAT_MESSAGE();
            request.Set_message(message);

            // The callback takes the base GSResponse, which differs from LogEventResponse, so the
            // reply goes through the ScriptData parse path and CheckResponsePayloads runs on it.
            // If ScriptData is missing, only a Failed signal is fired.
            SendRequest<LogEventRequest_SEND_INSTANCE_CHAT_MESSAGE, GSResponse, LogEventResponse>(response => { }, null, request);
        }

        public void GetMessageResponse()
        {
        }

        /// <summary>
        /// Sends only the challenge id. The overload below also attaches quest details.
        /// </summary>
        public void AcceptChallenge(Action<AcceptChallengeResponse> aCallback, Action<GSError> onError, long challengeId)
        {
            var request = new LogEventRequest_ACCEPT_CHALLENGE();
            request.Set_challengeID(challengeId);
            SendRequest(aCallback, onError, request);
        }

        public void AcceptChallenge(Action<AcceptChallengeResponse> callback, Action<GSError> onError, int challengeId, int questLineId, int questId, int requirementIndex)
        {
            var request = new LogEventRequest_ACCEPT_CHALLENGE();
            request.Set_challengeID(challengeId);

            // Becomes a nested GSData object with the quest line id, the quest id and the
            // requirement index.
            var json = new Dictionary<string, object>
            {
                { "questLineID", questLineId },
                { "questID", questId },
                { "requirementIndex", requirementIndex },
            };

            request.Set_questDetails(new GSData(json));

            SendRequest(callback, onError, request);
        }

        public void GetDailyChallenges(Action<GetDailyChallengesResponse> aCallback, Action<GSError> onError)
        {
            var request = new LogEventRequest_GET_DAILY_CHALLENGES();
            SendRequest(aCallback, onError, request);
        }

        public void GetTasks(Action<GetTasksResponse> aCallback, Action<GSError> onError)
        {
            // type "both". GetDailyTasks sends no type, and GetGeneralTasks sends "general".
            var request = new LogEventRequest_GET_TASKS()
                .Set_type("both");

            SendRequest(aCallback, onError, request);
        }

        public void GetDailyTasks(Action<GetTasksResponse> aCallback, Action<GSError> onError)
        {
            var request = new LogEventRequest_GET_TASKS();
            SendRequest(aCallback, onError, request);
        }

        public void CollectDailyChallengeReward(Action<CollectDailyChallengeRewardsResponse> aCallback, Action<GSError> onError, long id)
        {
            var request = new LogEventRequest_COLLECT_DAILY_CHALLENGE_REWARD();
            request.Set_challengeID(id);
            SendRequest(aCallback, onError, request);
        }

        public void GetGeneralTasks(Action<GetTasksResponse> aCallback, Action<GSError> onError)
        {
            var request = new LogEventRequest_GET_TASKS()
                .Set_type("general");

            SendRequest(aCallback, onError, request);
        }

        public void RefreshDailyMissions(Action<LogEventResponse> aCallback, Action<GSError> onError)
        {
        }

        public void RefreshChallenges(Action<GetDailyChallengesResponse> aCallback, Action<GSError> onError)
        {
        }

        public void AutoCompleteMission(Action<AutocompleteDailyTaskResponse> aCallback, Action<GSError> onError, int missionId)
        {
            var request = new LogEventRequest_AUTOCOMPLETE_DAILY_TASK();
            request.Set_taskID(missionId);
            SendRequest(aCallback, onError, request);
        }

        public void CollectDailyTaskReward(Action<CollectDailyTaskRewardsResponse> aCallback, Action<GSError> onError, int missionId)
        {
            var request = new LogEventRequest_COLLECT_TASK_REWARD();
            request.Set_taskID(missionId);
            SendRequest(aCallback, onError, request);
        }

        public void SkipDailyTask(Action<SkipDailyTaskResponse> aCallback, Action<GSError> onError, int missionId)
        {
        }

        public void CollectProgressionRewards(Action<CollectDailyRewardsResponse> aCallback, Action<GSError> onError, int id)
        {
            var request = new LogEventRequest_COLLECT_DAILY_REWARD();
            request.Set_rewardIndex(id);
            SendRequest(aCallback, onError, request);
        }

        /// <summary>
        /// The filter defaults to "includeAll".
        /// </summary>
        public void GetQuestLines(Action<GetQuestLinesResponse> callback, Action<GSError> onError, string filter = "includeAll")
        {
            var request = new LogEventRequest_GET_QUESTLINES();
            request.Set_filter(filter);
            SendRequest(callback, onError, request);
        }

        public void JoinQuestLine(int questLineId, Action<JoinQuestLineResponse> callback, Action<GSError> onError)
        {
            var request = new LogEventRequest_JOIN_QUESTLINE();
            request.Set_questLineID(questLineId);
            SendRequest(callback, onError, request);
        }

        public void CloseQuest(int questLineId, int questId, Action<CloseQuestResponse> callback, Action<GSError> onError)
        {
            var request = new LogEventRequest_CLOSE_QUEST();
            request.Set_questLineID(questLineId);
            request.Set_questID(questId);
            SendRequest(callback, onError, request);
        }

        public void UnlockQuest(int questLineId, int questId, Action<UnlockQuestResponse> callback, Action<GSError> onError)
        {
            var request = new LogEventRequest_UNLOCK_QUEST();
            request.Set_questLineID(questLineId);
            request.Set_questID(questId);
            SendRequest(callback, onError, request);
        }

        /// <summary>
        /// Authenticates with the device. A success is fired on the signal bus as an
        /// AuthenticationResponse. A failure shows a popup whose Try Again button starts
        /// authentication again, so the retry loop goes on for as long as the user keeps retrying.
        /// </summary>
        public void AuthenticateDevice()
        {
            AuthenticateDevice(AuthenticateDeviceCallback);
        }

        private void AuthenticateDevice(Action<AuthenticationResponse> aCallback)
        {
            var request = new DeviceAuthenticationRequest();
            SendRequest(aCallback, OnAuthenticateDeviceFail, request);
        }

        private void OnAuthenticateDeviceFail(GSError error)
        {
            // Both the button action and the popup's second action call AuthenticateDevice again
            // with the same callback.
            var signal = new CaldaNex.UI.Popup.NoticePopup.Signal(new NoticeButtonData(
                () => AuthenticateDevice(AuthenticateDeviceCallback),
                ButtonTextId.TryAgain,
                ButtonIconType.None), () => AuthenticateDevice(AuthenticateDeviceCallback), error);

            _signalBus.Fire(signal);
        }

        private void AuthenticateDeviceCallback(AuthenticationResponse aResponse)
        {
            _signalBus.Fire(aResponse);
        }

        public void PlayerLogin(Action<AuthenticationResponse> aCallback, Action<GSError> onError, string aUserName, string aPassword)
        {
            var request = new AuthenticationRequest();
            request.SetUserName(aUserName);
            request.SetPassword(aPassword);

            // The caller's callback runs before the response is fired as a signal, so listeners
            // see the login after the caller has handled it.
            Action<AuthenticationResponse> onLogin = response =>
            {
                aCallback?.Invoke(response);
                _signalBus.Fire(response);
            };

            SendRequest(onLogin, onError, request);
        }

        public void GetAccountSettings(Action<GetSettingsResponse> onSuccess, Action<GSError> onError)
        {
            var request = new LogEventRequest_GET_SETTINGS();
            SendRequest(onSuccess, onError, request);
        }

        public void SetAccountSettings(AccountSettings settings, Action<SetSettingsResponse> onSuccess, Action<GSError> onError = null)
        {
            var request = new LogEventRequest_SET_SETTINGS();
            request.Set_SETTINGS(settings.GSData());
            SendRequest(onSuccess, onError, request);
        }

        public void SendResetPassword(string email, Action<ResetPasswordResponse> onSuccess, Action<GSError> onError)
        {
            var request = new LogEventRequest_RESET_PASSWORD();
            request.Set_email(email);
            SendRequest(onSuccess, onError, request);
        }

        /// <summary>
        /// Resets the GS session and runs the callback synchronously. It does not go through the
        /// request queue and fires no signals. A null callback throws.
        /// </summary>
        public void PlayerLogout(Action aCallback)
        {
            GS.Reset();
            aCallback();
        }

        public void CreatePlayerAccount(Action<CreateAccountResponse> onCreateAccountReceived, Action<GSError> onError)
        {
            var request = new LogEventRequest_CREATE_ACCOUNT();
            SendRequest(onCreateAccountReceived, onError, request);
        }

        public void SetCharacterName(string name, Action<SetPlayerNameResponse> onSetPlayerNameReceived, Action<GSError> onError = null)
        {
            var request = new LogEventRequest_SET_PLAYERNAME();
            request.Set_newPlayerName(name);
            // The flag is sent as the string "true", so the name is also set on the current
            // character.
            request.Set_setCurrentCharacterName("true");
            SendRequest(onSetPlayerNameReceived, onError, request);
        }

        public void CreateCharacter(Action<CreateCharacterResponse> onCreateCharacterReceived, Action<GSError> onError, string name, string instance)
        {
            var request = new LogEventRequest_CREATE_CHARACTER();
            request.Set_characterName(name);
            request.Set_instanceID(instance);
            SendRequest(onCreateCharacterReceived, onError, request);
        }

        public void DeleteCharacter(Action<DeleteCharacterResponse> onDeleteCharacterReceived, Action<GSError> onError, string name, string instance)
        {
            var request = new LogEventRequest_DELETE_CHARACTER();
            request.Set_characterName(name);
            request.Set_instanceID(instance);
            SendRequest(onDeleteCharacterReceived, onError, request);
        }

        public void GetPlayerInstances(Action<GetPlayerInstancesResponse> onGetPlayerInstances, Action<GSError> onError)
        {
            var request = new LogEventRequest_GET_PLAYER_INSTANCES();
            SendRequest(onGetPlayerInstances, onError, request);
        }

        public void SetActiveInstance(Action<SetActiveInstanceResponse> onReceived, Action<GSError> onError, string instance)
        {
            var request = new LogEventRequest_SET_ACTIVE_INSTANCE();
            request.Set_instanceID(instance);
            SendRequest(onReceived, onError, request);
        }

        public void GetInstances(Action<GetInstanceSegmentsResponse> onReceived, Action<GSError> onError)
        {
            var request = new LogEventRequest_GET_INSTANCE_SEGMENTS();
            SendRequest(onReceived, onError, request);
        }

        public void PlayerRegisterAccount(Action<RegisterPlayerResponse> aCallback, Action<GSError> onError, string aEmail, string aPassword, bool sendEmail = true)
        {
            var request = new LogEventRequest_REGISTER_PLAYER();

            // When sendEmail is false, the field is left off the request rather than sent as
            // "false".
            if (sendEmail)
            {
                request.Set_sendRegEmail("true");
            }

            request.Set_email(aEmail);
            request.Set_newPassword(aPassword);
            SendRequest(aCallback, onError, request);
        }

        public void GetAccountData(Action<GetAccountDetailsResponse> aCallback, Action<GSError> onError)
        {
            var request = new LogEventRequest_GET_ACC_DATA();
            SendRequest(aCallback, onError, request);
        }

        public void GetCharacterData(Action<GetCharacterDataResponse> aCallback, Action<GSError> onError, string instance)
        {
            var request = new LogEventRequest_GET_CHARACTER_DATA();
            request.Set_instanceName(instance);
            SendRequest(aCallback, onError, request);
        }

        public void SyncPlayerState(Action<SyncPlayerStateResponse> aCallback, Action<GSError> onError)
        {
            var request = new LogEventRequest_SYNC_PLAYER_STATE();
            SendRequest(aCallback, onError, request);
        }

        /// <summary>
        /// All three salary calls default to the arena leaderboard. The reward table request uses
        /// the key leaderboardShortCode instead of lbShortCode.
        /// </summary>
        public void ClaimSalaryRewards(Action<ClaimSalaryResponse> aCallback, Action<GSError> onError = null, string leaderboard = "arenaLeaderboard")
        {
            var request = new LogEventRequest_CLAIM_SALARY();
            request.Set_lbShortCode(leaderboard);
            SendRequest(aCallback, onError, request);
        }

        public void FreezeSalary(Action<FreezeSalaryResponse> aCallback, Action<GSError> onError, int duration, string leaderboard = "arenaLeaderboard")
        {
            var request = new LogEventRequest_FREEZE_SALARY();
            request.Set_freezeDuration(duration);
            request.Set_lbShortCode(leaderboard);
            SendRequest(aCallback, onError, request);
        }

        public void GetSalaryDetails(Action<GetSalaryDetailsResponse> aCallback, Action<GSError> onError = null, string leaderboard = "arenaLeaderboard")
        {
            var request = new LogEventRequest_GET_SALARY_DETAILS();
            request.Set_lbShortCode(leaderboard);
            SendRequest(aCallback, onError, request);
        }

        public void GetSalaryRewardTable(Action<GetSalaryRewardTableResponse> aCallback, Action<GSError> onError = null, string leaderboard = "arenaLeaderboard")
        {
            var request = new LogEventRequest_GET_SALARY_REWARD_TABLE();
            request.Set_leaderboardShortCode(leaderboard);
            SendRequest(aCallback, onError, request);
        }

        public void GetProductList(Action<GetProductListResponse> onSuccess, Action<GSError> onError)
        {
            var request = new LogEventRequest_GET_PRODUCT_LIST();
            SendRequest(onSuccess, onError, request);
        }

        public void InitiatePurchase(Action<InitiatePurchaseResponse> onSuccess, Action<GSError> onError, string productId)
        {
            var request = new LogEventRequest_INITIATE_PURCHASE();
            request.Set_productId(productId);
            // The platform enum name in lower case, for example RuntimePlatform.Android gives
            // "android" and IPhonePlayer gives "iphoneplayer".
            request.Set_platform(Application.platform.ToString().ToLower());
            SendRequest(onSuccess, onError, request);
        }

        /// <summary>
        /// Builds receipt JSON for the current platform. On Android, the receipt is parsed, its
        /// Payload string is parsed again, and the payload's signature and JSON are sent. On iOS,
        /// the transaction id and the whole parsed receipt are sent. In the Windows and macOS
        /// editors, onSuccess is called at once with a stub response, with no request or signals.
        /// On any other platform neither callback is called.
        /// </summary>
        public void ProcessPurchase(Action<ProcessPurchaseResponse> onSuccess, Action<GSError> onError, UnityEngine.Purchasing.PurchaseEventArgs purchaseEventArgs, string transactionId)
        {
            Debug.Log("GameSparksController_Shop: ProcessPurchase for receipt: " + purchaseEventArgs.purchasedProduct.receipt);

            if (Application.platform == RuntimePlatform.Android)
            {
                var request = new LogEventRequest_PROCESS_PURCHASE();
                var storeReceipt = JsonConvert.DeserializeObject<StoreReceiptData>(purchaseEventArgs.purchasedProduct.receipt);
                var payload = JsonConvert.DeserializeObject<PayloadAndroid>(storeReceipt.Payload);
                var receiptDataJson = JsonConvert.SerializeObject(new ReceiptData {Signature = payload.Signature, SignedData = payload.Json});
                request.Set_receiptData(receiptDataJson);
                SendRequest(onSuccess, onError, request);
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Debug.Log("GameSparksController_Shop: ProcessPurchase for iOS. Next up: Deserializing receipt data.");
                var request = new LogEventRequest_PROCESS_PURCHASE();
                var storeReceipt = JsonConvert.DeserializeObject<StoreReceiptData>(purchaseEventArgs.purchasedProduct.receipt);
                Debug.Log("GameSparksController_Shop: transactionID: " + transactionId);
                var receiptDataJson = JsonConvert.SerializeObject(new ReceiptData {TransactionId = transactionId, StoreReceiptData = storeReceipt});
                Debug.Log("GameSparksController_Shop: Deserialized receipt. Next up: PROCESS_PURCHASE request with receiptDataJson: " + receiptDataJson);
                request.Set_receiptData(receiptDataJson);
                SendRequest(onSuccess, onError, request);
            }
            else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
            {
                var response = GenerateStubProcessPurchaseResponse();
                onSuccess(response);
            }
        }

        /// <summary>
        /// Builds a two-product list in memory without any request. One product is a store product;
        /// the other is priced in Credits and Sparks and contains two items.
        /// </summary>
        private static GetProductListResponse GenerateStubGetProductListResponse()
        {
            var response = new GetProductListResponse {Products = new Product[2]};

            response.Products[0] = new Product
            {
                ProductId = "sparks.test",
                IsStoreProduct = true,
                ProductType = "Consumable",
                CategoryId = "category_01",
                TitleId = "title_01",
                DescriptionId = "description_01",
                ImageId = "image_01",
                Content = new Content {Credits = 100, Sparks = 500}
            };

            response.Products[1] = new Product
            {
                ProductId = "my_product_02",
                IsStoreProduct = false,
                Cost = new Data.Shop.Cost {Credits = 100, Sparks = 200},
                CategoryId = "category_01",
                TitleId = "title_02",
                DescriptionId = "description_02",
                ImageId = "image_02",
                Content = new Content
                {
                    Sparks = 1000,
                    ItemsData = new[]
                    {
                        new ItemData {Count = 1, Id = 12, Level = 1},
                        new ItemData {Count = 1, Id = 64, Level = 1}
                    }
                }
            };

            return response;
        }

        /// <summary>
        /// An in-memory purchase response with result "Completed" and one item.
        /// </summary>
        private static InitiatePurchaseResponse GenerateStubInGameProductResponse()
        {
            return new InitiatePurchaseResponse
            {
                Result = "Completed",
                TransactionId = "thisidisgeneratedonthegamesparksside",
                Content = new Content
                {
                    Credits = 300,
                    Sparks = 500,
                    ItemsData = new[] {new ItemData {Count = 1, Id = 66, Level = 1}}
                }
            };
        }

        /// <summary>
        /// The same shape as the in-game stub, but with result "Pending".
        /// </summary>
        private static InitiatePurchaseResponse GenerateStubStoreProductResponse()
        {
            return new InitiatePurchaseResponse
            {
                Result = "Pending",
                TransactionId = "thisidisgeneratedonthegamesparksside",
                Content = new Content
                {
                    Credits = 100,
                    Sparks = 200,
                    ItemsData = new[] {new ItemData {Count = 1, Id = 65, Level = 1}}
                }
            };
        }

        /// <summary>
        /// Used by the editor branch of ProcessPurchase. It is a completed purchase with zero
        /// currency and an empty item array.
        /// </summary>
        private static ProcessPurchaseResponse GenerateStubProcessPurchaseResponse()
        {
            return new ProcessPurchaseResponse
            {
                Result = "Completed",
                TransactionId = "thisidisgeneratedonthegamesparksside",
                Content = new Content
                {
                    Credits = 0,
                    Sparks = 0,
                    ItemsData = new ItemData[0]
                }
            };
        }

        /// <summary>
        /// Maps the currency to the request string. Credits gives "CREDITS" and Sparks gives
        /// "SPARKS". Ticket with ticket 3 gives "TICKET3", and with ticket 0 or less gives "ALL".
        /// Any other value, including the Timer default, gives "ALL".
        /// </summary>
        public void GetBalance(Action<GetBalanceResponse> aCallback, Currencies currencyType = Currencies.Timer, int ticket = 0, Action<GSError> onError = null)
        {
            var request = new LogEventRequest_GET_BALANCE();
            string currency;

            switch (currencyType)
            {
                case Currencies.Credits:
                case Currencies.Sparks:
                    currency = currencyType.ToString().ToUpperInvariant();
                    break;
                case Currencies.Ticket:
                    currency = ticket > 0 ? currencyType.ToString().ToUpperInvariant() + ticket : "ALL";
                    break;
                default:
                    currency = "ALL";
                    break;
            }

            request.Set_currency_type(currency);
            SendRequest(aCallback, onError, request);
        }

        public void GetSourceDetails(Action<GetSourceDetailsResponse> aCallback, Action<GSError> onError = null, long sourceId = -1L)
        {
            var request = new LogEventRequest_GET_SOURCE_DETAILS();

            // The default -1 passes this check, so sourceID is sent as -1 unless the caller passes
            // a value below -1.
            if (sourceId >= -1L)
            {
                request.Set_sourceID(sourceId);
            }

            SendRequest(aCallback, onError, request);
        }

        public void OpenSource(int sourceId, string currency, Action<OpenSourceResponse> aCallback, Action<GSError> onError = null, bool debug = false)
        {
            var request = new LogEventRequest_OPEN_SOURCE();
            // Booleans are sent as the strings "true" or "false" here and in GetTemplateSquads.
            request.Set_includeDebug(debug.ToString().ToLower());
            request.Set_sourceID(sourceId);
            request.Set_currencyType(currency);
            SendRequest(aCallback, onError, request);
        }

        public void CreditCurrency(string currency, uint amount, Action<LogEventResponse> aCallback, Action<GSError> onError = null)
        {
            var request = new LogEventRequest_CREDIT_CURRENCY();
            request.Set_currency_type(currency);
            request.Set_amount(amount);
            SendRequest(aCallback, onError, request);
        }

        public void GetSavedSquads(Action<GetSavedSquadsResponse> aCallback, Action<GSError> onError, string key = "LB", string shortcode = "arenaLeaderboard")
        {
            var request = new LogEventRequest_GET_SAVED_SQUADS();
            request.Set_BATTLE_KEY(key);
            request.Set_BATTLE_SHORTCODE(shortcode);
            SendRequest(aCallback, onError, request);
        }

        public void GetTemplateSquads(Action<GetTemplateSquadsResponse> aCallback, Action<GSError> onError, int squadIndex, bool includeLocation = false)
        {
            var request = new LogEventRequest_GET_TEMPLATE_SQUADS();
            request.Set_SQUAD_INDEX(squadIndex);
            request.Set_INCLUDE_LOCATION(includeLocation.ToString().ToLower());
            SendRequest(aCallback, onError, request);
        }

        /// <summary>
        /// The squad type enum name is sent in upper case. The signature unit index falls back to 0
        /// when unset. Only the units of GetBattleSquad() are serialized, with nulls left out.
        /// </summary>
        public void SaveBattleSquad(Action<SaveBattleSquadResponse> aCallback, Action<GSError> onError, Squad squad, Squad.State squadType = Squad.State.BOTH, string leaderboardShortCode = "arenaLeaderboard", string subLeaderboardShortCode = "LB")
        {
            var request = new LogEventRequest_SAVE_BATTLE_SQUAD();
            request.Set_BATTLE_KEY(subLeaderboardShortCode);
            request.Set_BATTLE_SHORTCODE(leaderboardShortCode);
            request.Set_SQUAD_TYPE(squadType.ToString().ToUpper());

            if (squad.SignatureUnitIndex.HasValue)
            {
                request.Set_SIGNATURE_UNIT_INDEX(squad.SignatureUnitIndex.Value);
            }
            else
            {
                request.Set_SIGNATURE_UNIT_INDEX(0L);
            }

            var json = JsonConvert.SerializeObject(squad.GetBattleSquad().Units, _jsonSettings);
            request.Set_UNITS(json);
            SendRequest(aCallback, onError, request);
        }

        public void GetOpponentBattleSquad(string reservationId, Action<GetOpponentBattleSquadResponse> aCallback, Action<GSError> onError = null)
        {
            var request = new LogEventRequest_GET_OPPONENT_BATTLE_SQUAD();
            request.Set_BATTLE_RESERVATION_ID(reservationId);
            SendRequest(aCallback, onError, request);
        }

        /// <summary>
        /// The whole squad is serialized with _jsonSettings and sent as one string.
        /// </summary>
        public void SubmitTemplateSquad(Squad templateSquad, Action<SubmitTemplateSquadResponse> aCallback, Action<GSError> onFail)
        {
            var request = new LogEventRequest_SUBMIT_TEMPLATE_SQUAD();
            request.Set_UPDATED_SQUAD(JsonConvert.SerializeObject(templateSquad, _jsonSettings));
            SendRequest(aCallback, onFail, request);
        }

        /// <summary>
        /// Works on the results of Clone and keeps only fully equipped units. Their equipment ids
        /// are cleared before they are serialized. Units that are not fully equipped are left out
        /// of the request.
        /// </summary>
        public void CalculateUnitStats(List<Unit> units, Action<GetUnitStatsResponse> aCallback, Action<GSError> onError)
        {
            var request = new LogEventRequest_GET_UNIT_STATS();

            var equippedUnits = units
                .Select(x => x.Clone() as Unit)
                .Where(x => x.IsFullyEquipped)
                .ToList();

            equippedUnits.ForEach(x => x.ClearEquipmentIds());

            var json = JsonConvert.SerializeObject(equippedUnits, _jsonSettings);
            request.Set_UNITS(json);
            SendRequest(aCallback, onError, request);
        }
    }
}
