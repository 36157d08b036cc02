/*
 * Resolves reward icons by looking up image metadata in the database for a currency code or an
 * item category, then fetching the sprite from the asset controller by identifier, bundle and
 * sheet. Each method returns null when no metadata is found.
 */
using CaldaNex.Data.DataBase;
using CaldaNex.Data.Equipment;
using CaldaNex.Interfaces;
using UnityEngine;
using Zenject;

namespace CaldaNex.Control
{
    public class RewardAssetService : IRewardAssetService
    {
        private IDatabaseController _databaseController;
        private IGameItemController _gameItemController;
        private IAssetController _assetController;

        [Inject]
        public RewardAssetService(IDatabaseController databaseController, IGameItemController gameItemController, IAssetController assetController)
        {
            _databaseController = databaseController;
            _gameItemController = gameItemController;
            _assetController = assetController;
        }

        public Sprite GetCurrencyIcon(string currency)
        {
            // Lookup keys are lowercase, so "Credits" and "CREDITS" both resolve as "credits".
            var codeName = currency.ToLower();
            var imageMeta = _databaseController.Lookup<CurrencyImageMeta>(codeName);

            if (imageMeta != null)
            {
                return _assetController.GetSprite(imageMeta.Identifier, imageMeta.Bundle, imageMeta.SheetName);
            }
            return null;
        }

        public Sprite GetItemCategoryIcon(int itemId)
        {
            var item = _gameItemController.GetItem(itemId);
            // Items without a category have no icon, and the method returns null before any
            // lookup.
            if (!item.CategoryID.HasValue)
            {
                return null;
            }
            var imageMeta =
                _databaseController.Lookup<ItemCategoryImageMeta>(((ItemCategory)item.CategoryID.Value).ToString());

            if (imageMeta == null)
            {
                return null;
            }
            return _assetController.GetSprite(imageMeta.Small, imageMeta.Bundle, imageMeta.SheetName);
        }
    }
}
