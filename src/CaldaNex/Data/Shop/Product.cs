using System;
using CaldaNex.Data.Cloudsync;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace CaldaNex.Data.Shop
{
    /// <summary>
    /// Content is held as a typed object here, whereas ProductSynced holds it as a string.
    /// </summary>
    [Serializable]
    [JsonObject]
    public class Product
    {
        [JsonProperty("productId")]                                                                 // the product id
        [CanBeNull]
        public string ProductId { get; set; }

        [JsonProperty("isStoreProduct")]                                                            // whether the product is sold through the store
        public bool IsStoreProduct { get; set; }

        [JsonProperty("productType")]                                                               // the product type
        [CanBeNull]
        public string ProductType { get; set; }

        [JsonProperty("cost")]                                                                      // the product cost
        public Cost? Cost { get; set; }

        [JsonProperty("categoryId")]                                                                // the product category
        public string CategoryId { get; set; }

        [JsonProperty("titleId")]                                                                   // the title text ID
        [CanBeNull]
        public string TitleId { get; set; }

        [JsonProperty("descriptionId")]                                                             // the product description ID
        [CanBeNull]
        public string DescriptionId { get; set; }

        [JsonProperty("imageId")]                                                                   // the image resource ID
        [CanBeNull]
        public string ImageId { get; set; }

        /// <summary>
        /// Null when the product was made from a ProductSynced, because that cast does not fill
        /// this property.
        /// </summary>
        [JsonProperty("content")]                                                                   // the product content currency + item object
        public Content? Content { get; set; }
    }

    [Serializable]
    [JsonObject]
    public class ProductSynced : ISyncType                                                                           // the de-nested version to load products from Cloudsync 
    {
        [JsonProperty("productId")]                                                                 // the product id
        [CanBeNull]
        public string ProductId { get; set; }

        [JsonProperty("isStoreProduct")]                                                            // whether the product is sold through the store
        public bool IsStoreProduct { get; set; }

        [JsonProperty("productType")]                                                               // the product type
        [CanBeNull]
        public string ProductType { get; set; }

        [JsonProperty("cost")]                                                                      // the product cost
        public Cost? Cost { get; set; }

        [JsonProperty("categoryId")]                                                                // the product category
        public string CategoryId { get; set; }

        [JsonProperty("titleId")]                                                                   // the title text ID
        [CanBeNull]
        public string TitleId { get; set; }

        [JsonProperty("descriptionId")]                                                             // the product description ID
        [CanBeNull]
        public string DescriptionId { get; set; }

        [JsonProperty("imageId")]                                                                   // the image resource ID
        [CanBeNull]
        public string ImageId { get; set; }

        /// <summary>
        /// Stored as a raw string and not parsed by the cast below.
        /// </summary>
        [JsonProperty("content")]                                                                   // the product content currency + item object
        public string Content { get; set; }

        public ID _id { get; set; }                                                                 // the CloudSync ID

        /// <summary>
        /// Content and _id are not carried over, so the resulting Product has a null Content.
        /// </summary>
        public static explicit operator Product(ProductSynced synced)                               // convert to general product
        {
            return new Product
            {
                ProductId       = synced.ProductId,
                IsStoreProduct  = synced.IsStoreProduct,
                ProductType     = synced.ProductType,
                Cost            = synced.Cost,
                CategoryId      = synced.CategoryId,
                TitleId         = synced.TitleId,
                DescriptionId   = synced.DescriptionId,
                ImageId         = synced.ImageId
            };
        }
    }
}
