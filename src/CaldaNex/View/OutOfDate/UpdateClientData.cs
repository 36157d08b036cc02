using System.Collections.Generic;

namespace CaldaNex.View.OutOfDate
{
    /// <summary>
    /// The result of the client version check, with the server's cloud-sync collection versions.
    /// </summary>
    public class UpdateClientData
    {
        public readonly bool IsLatestVersion;
        public readonly bool ForceUpdate;
        public readonly bool RecommendedUpdate;
        public readonly Dictionary<string, long> CloudSyncVersions;

        public UpdateClientData(bool isLatestVersion, bool forceUpdate, bool recommendedUpdate, Dictionary<string, long> cloudSyncVersions)
        {
            IsLatestVersion = isLatestVersion;
            ForceUpdate = forceUpdate;
            RecommendedUpdate = recommendedUpdate;
            CloudSyncVersions = cloudSyncVersions;
        }
    }
}
