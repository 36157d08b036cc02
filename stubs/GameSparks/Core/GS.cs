// Stand-in for GameSparks.Core.GS: the connection to the backend, here a transport answered in process; replies and pushed messages reach the game on the main thread in a later frame.
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Platforms;
using UnityEngine;

namespace GameSparks.Core
{
    /// <summary>The wire: the SDK hands it each request as JSON; the server answers through the receive callback of Connect.</summary>
    public interface IGSTransport
    {
        /// <summary>Opens a new session; replies (carrying the request's requestId) and pushed messages go to receive.</summary>
        void Connect(Action<string> receive);

        void Send(string json);

        void Disconnect();
    }

    public class GSInstance
    {
        public DefaultPlatform GSPlatform { get; internal set; }
    }

    public static class GS
    {
        internal const int DefaultResponseTimeInMillis = 15000;

        private sealed class Pending
        {
            public string Id;
            public string Json;
            public float Deadline;
            public Action<GSObject> Callback;
        }

        private static readonly object Lock = new object();
        private static readonly List<(int Frame, int Session, string Json)> Inbox = new List<(int, int, string)>();
        private static readonly Dictionary<string, Pending> Waiting = new Dictionary<string, Pending>();
        private static readonly List<Pending> Unsent = new List<Pending>();
        private static int _frame;
        private static int _session;
        private static int _connectedFrame;
        private static bool _connected;
        private static long _nextRequestId;

        /// <summary>What answers the requests; when none is set, the game server stand-in with its default folders.</summary>
        public static IGSTransport Transport { get; set; }

        public static GSInstance Instance { get; private set; }

        /// <summary>True once the connection is up: from the frame after it was opened until Disconnect or Reset.</summary>
        public static bool Available { get; private set; }

        /// <summary>Called by the platform when it starts: a fresh SDK state and a new connection.</summary>
        internal static void Initialise(DefaultPlatform platform)
        {
            Disconnect();
            lock (Lock)
            {
                Inbox.Clear();
                Waiting.Clear();
                Unsent.Clear();
            }
            Instance = new GSInstance { GSPlatform = platform };
            Engine.Updating -= Pump;
            Engine.Updating += Pump;
            Connect();
        }

        internal static void Shutdown(DefaultPlatform platform)
        {
            if (Instance == null || Instance.GSPlatform != platform) return;
            Disconnect();
            Instance = null;
            Engine.Updating -= Pump;
        }

        public static void Reconnect()
        {
            if (Instance != null && !_connected) Connect();
        }

        public static void Disconnect()
        {
            if (!_connected) return;
            _connected = false;
            Available = false;
            Transport.Disconnect();
        }

        /// <summary>Ends the session (the player is signed out) and opens a new connection.</summary>
        public static void Reset()
        {
            Disconnect();
            Reconnect();
        }

        private static void Connect()
        {
            if (Transport == null) Transport = new GameServer.Server();
            int session = ++_session;
            _connected = true;
            _connectedFrame = _frame;
            Transport.Connect(json => Receive(session, json));
        }

        private static void Receive(int session, string json)
        {
            lock (Lock)
            {
                Inbox.Add((_frame, session, json));
            }
        }

        internal static void Send(GSRequestData request, int maxResponseTimeInMillis, Action<GSObject> callback)
        {
            string requestId = (++_nextRequestId).ToString();
            request.AddString("requestId", requestId);
            var pending = new Pending
            {
                Id = requestId,
                Json = request.JSON,
                Deadline = Time.time + maxResponseTimeInMillis / 1000f,
                Callback = callback
            };
            if (Available)
            {
                Transmit(pending);
            }
            else
            {
                Unsent.Add(pending);
            }
        }

        private static void Transmit(Pending pending)
        {
            lock (Lock)
            {
                Waiting[pending.Id] = pending;
            }
            Transport.Send(pending.Json);
        }

        /// <summary>Once a frame: completes the connection, delivers what arrived in earlier frames, times out what waited too long.</summary>
        private static void Pump()
        {
            if (_connected && !Available && _frame > _connectedFrame)
            {
                Available = true;
                Pending[] queued = Unsent.ToArray();
                Unsent.Clear();
                foreach (Pending pending in queued) Transmit(pending);
            }

            (int Frame, int Session, string Json)[] arrived;
            lock (Lock)
            {
                arrived = Inbox.Where(m => m.Frame < _frame).ToArray();
                Inbox.RemoveAll(m => m.Frame < _frame);
            }
            foreach (var item in arrived)
            {
                if (item.Session == _session) Run(() => Deliver(new GSObject(GSJson.Read(item.Json))));
            }

            foreach (Pending late in Waiting.Values.Concat(Unsent).Where(p => p.Deadline <= Time.time).ToArray())
            {
                lock (Lock)
                {
                    Waiting.Remove(late.Id);
                }
                Unsent.Remove(late);
                var error = new Dictionary<string, object> { { "error", "timeout" } };
                Run(() => late.Callback(new GSObject(new Dictionary<string, object> { { "requestId", late.Id }, { "error", error } })));
            }
            _frame++;
        }

        private static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static void Deliver(GSObject reply)
        {
            string requestId = reply.GetString("requestId");
            Pending pending = null;
            if (requestId != null)
            {
                lock (Lock)
                {
                    if (Waiting.TryGetValue(requestId, out pending)) Waiting.Remove(requestId);
                }
            }
            if (pending != null)
            {
                pending.Callback(reply);
                return;
            }
            if (requestId == null) GSMessage.Build(reply)?.NotifyListeners();
        }
    }
}
