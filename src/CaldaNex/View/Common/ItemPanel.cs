/*
 * Fills one reward slot from an ItemReward. It looks up the item definition, then shows its icon,
 * star row, level and quality materials. It also keeps an ItemData so that a click can open a
 * short info popup for the item. Shards are shown without level or stars and with the material for
 * rating -1.
 */
using UnityEngine;
using Zenject;
using UnityEngine.UI;
using CaldaNex.Data.Common;
using CaldaNex.Data.Equipment;
using CaldaNex.View.Equipment;
using CaldaNex.Interfaces;
using TMPro;
using System.Collections.Generic;
using Sirenix.OdinInspector;

namespace CaldaNex.View.Common
{
    public class ItemPanel : MonoBehaviour
    {
        #region SerializedFields

        [SerializeField, TabGroup("Image")]
        UnityEngine.UI.Image ItemImage;

        [SerializeField, TabGroup("Quality")]
        Image _borderImage;
        [SerializeField, TabGroup("Quality")]
        Image _levelPanelImage;

        [SerializeField, TabGroup("Star")]
        List<Image> _starImages;

        [SerializeField, TabGroup("Level")]
        GameObject _levelPanelGameObject;
        [SerializeField, TabGroup("Level")]
        TextMeshProUGUI _levelText;

        #endregion SerializedFields

        #region ClassAttributes

        IAssetController _assetController;
        private IGameItemController _gameItemController;
        private SignalBus _signalBus;
        /// <summary>
        /// Built by Populate; before that it is null, and OnClicked would pass null to the popup.
        /// </summary>
        ItemData _itemData;

        #endregion ClassAttributes

        #region Constructor

        [Inject]
        void Construct(IAssetController assetController, IGameItemController gameItemController, SignalBus signalBus)
        {
            _assetController = assetController;
            _gameItemController = gameItemController;
            _signalBus = signalBus;
        }

        #endregion Constructor

        #region InterfaceMethods

        public void Populate(ItemReward itemReward)
        {
            var gameItem = _gameItemController.GetItem(itemReward.Id);
            // A missing star rating counts as 1 and a missing category as 0.
            int starRating = gameItem.StarRating ?? 1;
            var category = (ItemCategory)(gameItem.CategoryID ?? 0);
            _itemData = new ItemData
            {
                Id = itemReward.Id,
                Count = itemReward.Count,
                Level = itemReward.Level,
                GameItemData = gameItem,
            };
            
            ItemImage.sprite = _assetController.GetItemIcon(itemReward.Id);
            // Shows the first starRating images; e.g. rating 3 with five images turns on indices 0
            // to 2. A rating above the list size shows all of them.
            for (int i = 0; i < _starImages.Count; i++)
            {
                _starImages[i].gameObject.SetActive(i < starRating);
            }
            // Every star image, shown or hidden, gets the same sprite for the converted rating.
            _starImages.ForEach(x => x.sprite = _assetController.GetStarSprite(ItemQualityConverter.ConvertStarRating(starRating)));

            // For shards, the star row set above is overridden: every star and the level panel are
            // hidden.
            if (category == ItemCategory.Shard)
            {
                _levelPanelGameObject.SetActive(false);

                foreach (var starImage in _starImages)
                {
                    starImage.gameObject.SetActive(false);
                }

                var material = _assetController.GetQualityMaterial(ItemQualityConverter.ConvertStarRating(-1));
                _borderImage.material = material;
                _levelPanelImage.material = material;
            }
            else
            {
                // Level text is written only for non-shard items, so a shard panel keeps whatever
                // text it had before.
                _levelText.text = itemReward.Level.ToString();
                _levelPanelGameObject.SetActive(true);

                // Border and level panel share one material so their quality look matches.
                var material = _assetController.GetQualityMaterial(ItemQualityConverter.ConvertStarRating(starRating));
                _borderImage.material = material;
                _levelPanelImage.material = material;
            }
        }

        #endregion InterfaceMethods

        #region PrivateMethods

        public void OnClicked()
        {
            _signalBus.Fire(new ItemShortInfoPopup.Signal(_itemData));
        }
        #endregion PrivateMethods
    }
}
