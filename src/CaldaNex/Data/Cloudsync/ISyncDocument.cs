namespace CaldaNex.Data.Cloudsync
{
    /// <summary>
    /// A sync log of one collection: which collection it is for and the version it brings.
    /// </summary>
    public interface ISyncDocument
    {
        string metaCollection { get; }
        long? currentVersion { get; }
    }

    /// <summary>
    /// A sync log with the documents added, updated and deleted since the local version.
    /// </summary>
    public interface ISyncDocument<T> : ISyncDocument
    {
        SyncDocs<T> docs { get; }
    }
}
