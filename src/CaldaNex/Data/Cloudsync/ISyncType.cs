namespace CaldaNex.Data.Cloudsync
{
    /// <summary>
    /// A document of a synced collection, known by its id.
    /// </summary>
    public interface ISyncType
    {
        ID _id { get; }
    }
}
