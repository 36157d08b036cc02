namespace CaldaNex.Data.Cloudsync
{
    /// <summary>
    /// A time as the server gives it; the client reads none of its fields.
    /// </summary>
    public class ServerTime
    {
    }
}
