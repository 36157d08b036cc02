/*
 * Replaces Unity's global log handler with a component that filters messages by level before
 * passing them to the handler it replaced. Awake installs the first instance, moves it to the
 * scene root and keeps it across scene loads. Any later instance removes its own component
 * instead. Each message's LogType is mapped to a LogLevel and forwarded only if that level
 * compares at or above the current level, which is read from logLevelInDevelop. OnDestroy puts the
 * previous handler back.
 */
using UnityEngine;

public class LogConfig : MonoBehaviour, ILogHandler {
    public LogLevel logLevelInDevelop = LogLevel.ALL;
    public LogLevel logLevelInLive = LogLevel.ERROR;
    public LogLevel logLevelInTesting = LogLevel.ALL;


    private static LogConfig _instance;

    private static LogConfig Instance {
        get;
        set;
    }

    private ILogHandler _defaultLogger;

    private LogLevel CurrentLogLevel => logLevelInDevelop;

    private bool IsLoggeable(LogType logType) => ConvertLogTypeToLogLevel(logType) >= CurrentLogLevel;

    public void LogFormat(LogType logType, Object context, string format, params object[] args) {
        if (IsLoggeable(logType))
            _defaultLogger.LogFormat(logType, context, format, args);
    }

    public void LogException(System.Exception exception, Object context) {
        if (IsLoggeable(LogType.Exception))
            _defaultLogger.LogException(exception, context);
    }

    void Awake() {
        if (null == Instance) {
            Instance = this;

            _defaultLogger = Debug.unityLogger.logHandler;
            Debug.unityLogger.logHandler = this;

            // DontDestroyOnLoad only works on root objects, so the object is unparented first.
            transform.SetParent(null);
            DontDestroyOnLoad(gameObject);
        }
        else
            Destroy(this);
    }

    void OnDestroy() {
        // A duplicate destroyed in Awake never captured a handler, so it leaves the active handler
        // alone.
        if (_defaultLogger != null)
            Debug.unityLogger.logHandler = _defaultLogger;
    }

    private static LogLevel ConvertLogTypeToLogLevel(LogType logType) {
        LogLevel res = LogLevel.UNKNOWN;

        switch (logType) {
            case LogType.Assert:
                res = LogLevel.ASSERT;
                break;
            case LogType.Log:
                res = LogLevel.LOG;
                break;
            case LogType.Warning:
                res = LogLevel.WARNING;
                break;
            case LogType.Error:
                res = LogLevel.ERROR;
                break;
            case LogType.Exception:
                res = LogLevel.EXCEPTION;
                break;
            default:
                throw new System.ArgumentOutOfRangeException(nameof(logType), logType, null);
        }

        return res;
    }
}
