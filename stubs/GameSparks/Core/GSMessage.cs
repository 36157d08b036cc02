// Stand-in for GameSparks.Core.GSMessage: a message the server pushes, built by the handler registered for its "@class" (and extCode).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameSparks.Api.Messages;
using UnityEngine;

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

        private static List<FieldInfo> _listeners;

        protected readonly GSData response;

        static GSMessage()
        {
            Engine.Resetting += DropListeners;
        }

        protected GSMessage(GSData data)
        {
            response = data;
        }

        public string JSONString
        {
            get { return response.JSON; }
        }

        public abstract void NotifyListeners();

        /// <summary>A new player run starts with no message listeners: those of the last run's objects go with it.</summary>
        private static void DropListeners()
        {
            _listeners ??= AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(Types)
                .Where(t => typeof(GSMessage).IsAssignableFrom(t))
                .Select(t => t.GetField("Listener", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly))
                .Where(f => f != null && typeof(Delegate).IsAssignableFrom(f.FieldType)).ToList();
            foreach (FieldInfo f in _listeners) f.SetValue(null, null);
        }

        private static IEnumerable<Type> Types(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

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
