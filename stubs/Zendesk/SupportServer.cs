// Stand-in for the Zendesk Support API server (tickets.json, uploads.json): a local HTTP listener keeping the tickets it is sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Zendesk
{
    /// <summary>
    /// Listens on this machine for the two endpoints the game posts to, authenticated with the API
    /// token (HTTP Basic "agentEmail/token:token"). An upload answers a token; a ticket with a
    /// subject and a comment body is kept and answered 201 Created, one without is refused 422.
    /// </summary>
    public sealed class SupportServer
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _authorization;
        private readonly List<JObject> _tickets = new List<JObject>();
        private readonly HashSet<string> _uploads = new HashSet<string>();

        private SupportServer(string agentEmail, string token)
        {
            _authorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(agentEmail + "/token:" + token));
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Address = new Uri("http://127.0.0.1:" + port + "/");
            _listener.Prefixes.Add(Address.ToString());
        }

        /// <summary>The server's root, e.g. http://127.0.0.1:PORT/.</summary>
        public Uri Address { get; }

        /// <summary>The tickets received, oldest first, each as Zendesk stores it (id, subject, description, tags, requester, uploads).</summary>
        public IList<JObject> Tickets
        {
            get
            {
                lock (_tickets) return _tickets.Select(t => (JObject)t.DeepClone()).ToList();
            }
        }

        public static SupportServer Start(string agentEmail, string token)
        {
            var server = new SupportServer(agentEmail, token);
            server._listener.Start();
            Task.Run(server.Serve);
            return server;
        }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context = await _listener.GetContextAsync();
                byte[] body;
                using (var read = new MemoryStream())
                {
                    await context.Request.InputStream.CopyToAsync(read);
                    body = read.ToArray();
                }
                (int status, JObject answer) = Answer(context.Request, body);
                byte[] bytes = Encoding.UTF8.GetBytes(answer.ToString());
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private (int, JObject) Answer(HttpListenerRequest request, byte[] body)
        {
            if (request.Headers["Authorization"] != _authorization)
            {
                return (401, Error("Unauthorized", "Couldn't authenticate you"));
            }
            // Any method other than POST gets a 404 here. GET requests, which the Zendesk API
            // serves for listing or reading tickets, are refused by this stub.
            if (request.HttpMethod != "POST") return (404, Error("InvalidEndpoint", "Not found"));
            switch (request.Url.AbsolutePath)
            {
                case "/api/v2/uploads.json":
                    return Upload(body);
                case "/api/v2/tickets.json":
                    return CreateTicket(body);
                default:
                    return (404, Error("InvalidEndpoint", "Not found"));
            }
        }

        private static JObject Error(string title, string message)
        {
            return new JObject { { "error", new JObject { { "title", title }, { "message", message } } } };
        }

        private (int, JObject) Upload(byte[] body)
        {
            string token = Guid.NewGuid().ToString("N");
            lock (_uploads) _uploads.Add(token);
            return (201, new JObject { { "upload", new JObject { { "token", token }, { "size", body.Length } } } });
        }

        private (int, JObject) CreateTicket(byte[] body)
        {
            JObject ticket;
            try
            {
                ticket = JObject.Parse(Encoding.UTF8.GetString(body))["ticket"] as JObject;
            }
            catch (Exception)
            {
                ticket = null;
            }
            string subject = (string)ticket?["subject"];
            string comment = (string)ticket?["comment"]?["body"];
            string[] uploads = ticket?["comment"]?["uploads"]?.ToObject<string[]>() ?? new string[0];
            bool known;
            lock (_uploads) known = uploads.All(_uploads.Contains);
            if (string.IsNullOrWhiteSpace(subject) || string.IsNullOrWhiteSpace(comment) || !known)
            {
                JObject refused = Error("RecordInvalid", "Record validation errors");
                refused["description"] = "Subject, description and uploads must be valid";
                return (422, refused);
            }
            JObject kept;
            lock (_tickets)
            {
                kept = new JObject
                {
                    { "id", _tickets.Count + 1 },
                    { "subject", subject },
                    { "description", comment },
                    { "status", "new" },
                    { "tags", ticket["tags"] ?? new JArray() },
                    { "requester", ticket["requester"] ?? new JObject() },
                    { "uploads", new JArray(uploads) }
                };
                _tickets.Add(kept);
            }
            Debug.Log($"Zendesk: ticket {kept["id"]} \"{subject}\" tags {kept["tags"].ToString(Newtonsoft.Json.Formatting.None)}, {uploads.Length} upload(s)");
            return (201, new JObject { { "ticket", kept } });
        }
    }
}
