/*
 * Response holding an array of asset version containers under assetVersions.
 */
namespace CaldaNex.Data.Responses
{
    public class GetAssetVersionsResponse : GSResponse
    {
        public AssetVersionsContainer[] assetVersions;
    }
}
