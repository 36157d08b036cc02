/*
 * Cache of synced shop products under the collection name Products.
 */
using CaldaNex.Data.Shop;
using UnityEngine;

namespace CaldaNex.Data.Cloudsync {
	public class ProductsCache : SyncCollection<ProductSynced> {
		public override string name => "Products";
	}
}
