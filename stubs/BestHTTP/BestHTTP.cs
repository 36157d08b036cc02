// Stand-in for BestHTTP (HTTPRequest, HTTPResponse, HTTPManager, Credentials): real HTTP through HttpClient, callbacks on the main thread.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using BestHTTP.Authentication;
using UnityEngine;

namespace BestHTTP.Authentication
{
    /// <summary>User name and password sent as HTTP Basic authentication.</summary>
    public class Credentials
    {
        public string UserName { get; }
        public string Password { get; }

        public Credentials(string userName, string password)
        {
            UserName = userName;
            Password = password;
        }
    }
}

namespace BestHTTP
{
    public enum HTTPMethods
    {
        Get,
        Head,
        Post,
        Put,
        Delete,
        Patch
    }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public static class HTTPManager
    {
        private static readonly List<Action> Finished = new List<Action>();
        private static HttpClient _client;

        static HTTPManager()
        {
            Engine.Resetting += () =>
            {
                lock (Finished) Finished.Clear();
            };
        }

        /// <summary>
        /// Nothing in this stub reads MaxConnectionIdleTime or UseAlternateSSLDefaultValue. In
        /// BestHTTP they set when idle connections are closed and whether the alternate TLS handler
        /// is used.
        /// </summary>
        public static TimeSpan MaxConnectionIdleTime { get; set; } = TimeSpan.FromSeconds(20);
        public static bool KeepAliveDefaultValue { get; set; } = true;
        public static bool UseAlternateSSLDefaultValue { get; set; }

        public static void Setup()
        {
            Hook();
            if (_client == null) _client = new HttpClient();
        }

        internal static HttpClient Client
        {
            get
            {
                Setup();
                return _client;
            }
        }

        /// <summary>Hands a finished request's callback to the main thread, in the frame loop.</summary>
        internal static void Deliver(Action callback)
        {
            lock (Finished) Finished.Add(callback);
        }

        internal static void Hook()
        {
            Engine.Updating -= Tick;
            Engine.Updating += Tick;
        }

        private static void Tick()
        {
            Action[] now;
            lock (Finished)
            {
                now = Finished.ToArray();
                Finished.Clear();
            }
            foreach (Action a in now) a();
        }
    }

    public class HTTPResponse
    {
        public int StatusCode { get; internal set; }
        public byte[] Data { get; internal set; }
        public string DataAsText { get { return Data == null ? null : Encoding.UTF8.GetString(Data); } }
        /// <summary>
        /// Counts only 2xx codes as success. BestHTTP's IsSuccess also counts 304 Not Modified.
        /// </summary>
        public bool IsSuccess { get { return StatusCode >= 200 && StatusCode < 300; } }
    }

    public class HTTPRequest
    {
        private readonly List<KeyValuePair<string, string>> _headers = new List<KeyValuePair<string, string>>();
        private readonly OnRequestFinishedDelegate _callback;

        public Uri Uri { get; }
        public HTTPMethods MethodType { get; }
        public Credentials Credentials { get; set; }
        public byte[] RawData { get; set; }
        public bool IsKeepAlive { get; set; } = HTTPManager.KeepAliveDefaultValue;
        public HTTPResponse Response { get; private set; }
        public Exception Exception { get; private set; }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            _callback = callback;
        }

        public void AddHeader(string name, string value)
        {
            _headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public void SetHeader(string name, string value)
        {
            _headers.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            AddHeader(name, value);
        }

        /// <summary>Sends the request; the callback gets the response, or null when none came, in a later frame.</summary>
        public HTTPRequest Send()
        {
            HttpRequestMessage message = Build();
            HttpClient client = HTTPManager.Client;
            Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage answer = await client.SendAsync(message))
                    {
                        Response = new HTTPResponse { StatusCode = (int)answer.StatusCode, Data = await answer.Content.ReadAsByteArrayAsync() };
                    }
                }
                catch (Exception e)
                {
                    Exception = e;
                    Debug.LogWarning($"BestHTTP: {MethodType} {Uri} failed: {e.Message}");
                }
                HTTPManager.Deliver(() => _callback?.Invoke(this, Response));
            });
            return this;
        }

        private HttpRequestMessage Build()
        {
            var message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), Uri);
            if (RawData != null) message.Content = new ByteArrayContent(RawData);
            foreach (KeyValuePair<string, string> h in _headers)
            {
                if (h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                {
                    if (message.Content == null) message.Content = new ByteArrayContent(new byte[0]);
                    message.Content.Headers.Remove(h.Key);
                    message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
                else
                {
                    message.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            }
            if (Credentials != null)
            {
                string pair = Convert.ToBase64String(Encoding.UTF8.GetBytes(Credentials.UserName + ":" + Credentials.Password));
                message.Headers.Authorization = new AuthenticationHeaderValue("Basic", pair);
            }
            message.Headers.ConnectionClose = !IsKeepAlive;
            return message;
        }
    }
}
