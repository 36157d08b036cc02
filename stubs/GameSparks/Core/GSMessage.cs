// Stand-in for GameSparks.Core.GSMessage: a message the server pushes, built by the handler registered for its "@class" (and extCode).
using System;
using System.Collections.Generic;
using GameSparks.Api.Messages;

namespace GameSparks.Core
{
    public abstract class GSMessage
    {
        /// <summary>Builders by message key: "@class", or "@class_extCode" for script messages.</summary>
        public static readonly Dictionary<string, Func<GSData, GSMessage>> handlers = new Dictionary<string, Func<GSData, GSMessage>>
        {
            { ".ScriptMessage", data => new ScriptMessage(data) },
            { ".TeamChatMessage", data => new TeamChatMessage(data) },
            { ".SessionTerminatedMessage", data => new SessionTerminatedMessage(data) }
        };

        protected readonly GSData response;

        protected GSMessage(GSData data)
        {
            response = data;
        }

        public string JSONString
        {
            get { return response.JSON; }
        }

        public abstract void NotifyListeners();

        internal static GSMessage Build(GSData data)
        {
            string type = data.GetString("@class");
            string extCode = data.GetString("extCode");
            Func<GSData, GSMessage> build;
            if (extCode != null && handlers.TryGetValue(type + "_" + extCode, out build)) return build(data);
            return type != null && handlers.TryGetValue(type, out build) ? build(data) : null;
        }
    }
}
