/*
 * Declares a class with no fields or methods, so it carries no data.
 */
namespace CaldaNex.Data.Cloudsync {
    public class CloudSyncGameItemCollectionChanged
    {
    }
}
