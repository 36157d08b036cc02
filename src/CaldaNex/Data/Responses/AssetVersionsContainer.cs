namespace CaldaNex.Data.Responses
{
    /// <summary>
    /// One entry of GetAssetVersionsResponse; the client reads none of its fields.
    /// </summary>
    public class AssetVersionsContainer
    {
    }
}
