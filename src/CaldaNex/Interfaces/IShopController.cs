/*
 * Declares the shop contract: fetching and buying products, looking up their two titles by title
 * id, and raising an event with item data when items arrive.
 */
using CaldaNex.Data.Equipment;
using CaldaNex.Data.Shop;
using System;
using System.Collections.Generic;

namespace CaldaNex.Interfaces
{
    public interface IShopController : IGSInitialize
    {
        event EventHandler<ItemData[]> OnItemsReceived;
        public List<Product> Products { get; }
        void GetProductList();

        void PurchaseProduct(string productId);

        string GetProductTitle1ByTitleId(string titleId);
        string GetProductTitle2ByTitleId(string titleId);
    }
}
