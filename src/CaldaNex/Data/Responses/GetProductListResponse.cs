/*
 * Response holding the Product array read from the key products.
 */
using CaldaNex.Data.Shop;
using Newtonsoft.Json;

namespace CaldaNex.Data.Responses
{
    public class GetProductListResponse : GSResponse
    {
        [JsonProperty("products")]
        public Product[] Products { get; set; }
    }
}
