/// <summary>
/// Log levels in rising order: a level lets through messages of its own value and above, so ALL
/// passes everything and ERROR only errors and exceptions.
/// </summary>
public enum LogLevel
{
    UNKNOWN,
    ALL,
    LOG,
    WARNING,
    ASSERT,
    ERROR,
    EXCEPTION
}
