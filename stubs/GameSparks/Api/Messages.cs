// Stand-in for the GameSparks Api messages src listens to but does not hold: ScriptMessage, TeamChatMessage, SessionTerminatedMessage.
using System;
using GameSparks.Core;

namespace GameSparks.Api.Messages
{
    /// <summary>A message from cloud code; its extCode picks the generated ScriptMessage_* class.</summary>
    public class ScriptMessage : GSMessage
    {
        public static Action<ScriptMessage> Listener;

        public ScriptMessage(GSData data) : base(data)
        {
        }

        public GSData Data
        {
            get { return response.GetGSData("data"); }
        }

        public string Title
        {
            get { return response.GetString("title"); }
        }

        public string SubTitle
        {
            get { return response.GetString("subTitle"); }
        }

        public string Summary
        {
            get { return response.GetString("summary"); }
        }

        public override void NotifyListeners()
        {
            Listener?.Invoke(this);
        }
    }

    public class TeamChatMessage : GSMessage
    {
        public static Action<TeamChatMessage> Listener;

        public TeamChatMessage(GSData data) : base(data)
        {
        }

        public string ChatMessageId
        {
            get { return response.GetString("chatMessageId"); }
        }

        public string FromId
        {
            get { return response.GetString("fromId"); }
        }

        public string Message
        {
            get { return response.GetString("message"); }
        }

        public string Who
        {
            get { return response.GetString("who"); }
        }

        public override void NotifyListeners()
        {
            Listener?.Invoke(this);
        }
    }

    /// <summary>The server ended this session (the account signed in elsewhere).</summary>
    public class SessionTerminatedMessage : GSMessage
    {
        public static Action<SessionTerminatedMessage> Listener;

        public SessionTerminatedMessage(GSData data) : base(data)
        {
        }

        public override void NotifyListeners()
        {
            Listener?.Invoke(this);
        }
    }
}
