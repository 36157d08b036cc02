namespace CaldaNex.View.OutOfDate
{
    /// <summary>
    /// The result of the package version check.
    /// </summary>
    public class UpdateClientPackages
    {
        public readonly bool IsLatestVersion;

        public UpdateClientPackages(bool isLatestVersion)
        {
            IsLatestVersion = isLatestVersion;
        }
    }
}
