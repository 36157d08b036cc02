// Stand-in for Firebase (FirebaseApp, Firebase.Analytics): the app is available and the analytics record their events to the log.
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableDisabled,
        UnavailableInvalid,
        UnavilableMissing,
        UnavailablePermission,
        UnavailableUpdating,
        UnavailableUpdaterequired,
        UnavailableOther
    }

    public sealed class FirebaseApp
    {
        private static readonly FirebaseApp Default = new FirebaseApp();

        public static FirebaseApp DefaultInstance { get { return Default; } }

        /// <summary>Nothing is missing here: the check ends Available.</summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string Name;
        internal readonly object Value;

        public Parameter(string parameterName, string parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        public Parameter(string parameterName, long parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        public Parameter(string parameterName, double parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }
    }

    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            // Only writes to the log, while Firebase Analytics sends the event to its service.
            Debug.Log($"Firebase: {name} {{{string.Join(", ", parameters.Select(p => p.Name + "=" + p.Value))}}}");
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            LogEvent(name, new Parameter(parameterName, parameterValue));
        }

        public static void SetUserProperty(string name, string property)
        {
            Debug.Log($"Firebase: user property {name}={property}");
        }

        public static void SetUserId(string userId)
        {
            Debug.Log($"Firebase: user id {userId}");
        }
    }
}
