/*
 * Fills one shop tile from a Product: title texts come from the shop controller, background and
 * product sprites from the asset controller, and content and cost go into labels with their icons.
 * ShopView creates tiles through the nested Zenject factory, which injects the controllers via
 * Construct. ShopView then calls Initialize, which must come before any click because
 * OnButtonClicked forwards the stored product to that view. After the tile is filled, a coroutine
 * toggles the label size fitters over two frames so the label sizes follow the new text.
 */
using System.Collections;
using CaldaNex.Data.Shop;
using CaldaNex.Interfaces;
using CaldaNex.UI.Animation;
using I2.Loc;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex.View.Shop
{
    public class ShopProduct : MonoBehaviour
    {
        /// <summary>
        /// Set in Initialize; ShopView reads it when buying and when picking out store products.
        /// </summary>
        public Product Product { get; private set; }

        public UIAnimationGroup ShowAnimationGroup => _showAnimationGroup;

        [SerializeField, TabGroup("General")]
        Button _button = default;

        [SerializeField, TabGroup("General")]
        Image _backgroundImage = default;

        [SerializeField, TabGroup("General")]
        Image _productImage = default;

        [SerializeField, TabGroup("General")]
        TextMeshProUGUI _titleLabel1 = default;

        [SerializeField, TabGroup("General")]
        TextMeshProUGUI _titleLabel2 = default;

        [SerializeField, TabGroup("Content")]
        TextMeshProUGUI _contentCellsAmountLabel = default;

        [SerializeField, TabGroup("Content")]
        GameObject _contentCellsIconGameObject = default;

        [SerializeField, TabGroup("Content")]
        TextMeshProUGUI _contentCreditsAmountLabel = default;

        [SerializeField, TabGroup("Content")]
        GameObject _contentCreditsIconGameObject = default;

        [SerializeField, TabGroup("Cost")]
        TextMeshProUGUI _costPriceLabel = default;

        [SerializeField, TabGroup("Cost")]
        TextMeshProUGUI _costCellsAmountLabel = default;

        [SerializeField, TabGroup("Cost")]
        GameObject _costCellsIconGameObject = default;

        [SerializeField, TabGroup("Cost")]
        TextMeshProUGUI _costCreditsAmountLabel = default;

        [SerializeField, TabGroup("Cost")]
        GameObject _costCreditsIconGameObject = default;

        [SerializeField, TabGroup("Animation")]
        private UIAnimationGroup _showAnimationGroup;

        /// <summary>
        /// Assigned in Initialize rather than injected; the click handler relies on it.
        /// </summary>
        ShopView _shopView = default;
        IShopController _shopController = default;
        IAssetController _assetController = default;

        #region Constructors

        [Inject]
        public void Construct(IShopController shopController, IAssetController assetController)
        {
            _shopController = shopController;
            _assetController = assetController;
        }

        #endregion

        public void Initialize(Product product, RectTransform parent, ShopView shopView, bool isButtonActive)
        {
            Product = product;
            // Reparenting with worldPositionStays false keeps the prefab's local layout inside the
            // container instead of its world position, and the scale is reset to one afterwards.
            this.transform.SetParent(parent, false);
            this.transform.localScale = Vector3.one;

            _shopView = shopView;

            // Toggling the Button component rather than its GameObject keeps the tile visible
            // while allowing or blocking clicks.
            _button.enabled = isButtonActive;

            PopulateTitle(product.TitleId);
            PopulateBackgroundImage(product.CategoryId);
            PopulateProductImage(product.ImageId);

            // When a product has no content, PopulateContent is skipped and the content labels and
            // icons keep whatever state the prefab gives them.
            if (product.Content.HasValue)
            {
                PopulateContent(product.Content.Value);
            }

            PopulateCost(product.Cost);

            StartCoroutine(DelayedUpdatePositions());
        }

        public void EnableButtonInteraction() => _button.enabled = true;

        /// <summary>
        /// ShopView calls this on iOS for store products.
        /// </summary>
        public void DisableButtonInteraction() => _button.enabled = false;

        public void OnButtonClicked() => _shopView.AttemptToBuy(Product);

        #region Private Methods

        void PopulateTitle(string titleId)
        {
            _titleLabel1.text = _shopController.GetProductTitle1ByTitleId(titleId);
            _titleLabel2.text = _shopController.GetProductTitle2ByTitleId(titleId);
        }

        void PopulateBackgroundImage(string categoryId)
        {
            _backgroundImage.sprite = _assetController.GetBackgroundSpriteByCategoryId(categoryId);
        }

        void PopulateProductImage(string imageId)
        {
            _productImage.sprite = _assetController.GetProductSpriteByImageId(imageId);
        }

        void PopulateContent(Content content)
        {
            // Sparks fill the cells label and icon, and a missing or zero amount hides both; for
            // example, Sparks 0 with Credits 250 shows only the credits label, reading "250".
            if (content.Sparks.HasValue && content.Sparks.Value != 0)
            {
                _contentCellsAmountLabel.gameObject.SetActive(true);
                _contentCellsAmountLabel.text = content.Sparks.Value.ToString();
                _contentCellsIconGameObject.SetActive(true);
            }
            else
            {
                _contentCellsAmountLabel.gameObject.SetActive(false);
                _contentCellsIconGameObject.SetActive(false);
            }

            if (content.Credits.HasValue && content.Credits.Value != 0)
            {
                _contentCreditsAmountLabel.gameObject.SetActive(true);
                _contentCreditsAmountLabel.text = content.Credits.Value.ToString();
                _contentCreditsIconGameObject.SetActive(true);
            }
            else
            {
                _contentCreditsAmountLabel.gameObject.SetActive(false);
                _contentCreditsIconGameObject.SetActive(false);
            }
        }

        void PopulateCost(Cost? cost)
        {
            // With no cost only the two icons are hidden; the price label and the amount labels
            // are left untouched.
            if (cost == null)
            {
                _costCreditsIconGameObject.SetActive(false);
                _costCellsIconGameObject.SetActive(false);
                return;
            }

            // The price string is shown as given, and an empty or null price hides its label.
            if (!string.IsNullOrEmpty(cost.Value.Price))
            {
                _costPriceLabel.gameObject.SetActive(true);
                _costPriceLabel.text = cost.Value.Price;
            }
            else
            {
                _costPriceLabel.gameObject.SetActive(false);
            }

            if (cost.Value.Credits.HasValue && cost.Value.Credits.Value != 0)
            {
                _costCreditsAmountLabel.gameObject.SetActive(true);
                _costCreditsAmountLabel.text = cost.Value.Credits.Value.ToString();
                _costCreditsIconGameObject.SetActive(true);
            }
            else
            {
                _costCreditsAmountLabel.gameObject.SetActive(false);
                _costCreditsIconGameObject.SetActive(false);
            }

            // Cost sparks use the cells label and icon, in the same way as content sparks.
            if (cost.Value.Sparks.HasValue && cost.Value.Sparks.Value != 0)
            {
                _costCellsAmountLabel.gameObject.SetActive(true);
                _costCellsAmountLabel.text = cost.Value.Sparks.Value.ToString();
                _costCellsIconGameObject.SetActive(true);
            }
            else
            {
                _costCellsAmountLabel.gameObject.SetActive(false);
                _costCellsIconGameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The four ContentSizeFitters are disabled one frame after the text was set and enabled
        /// again a frame later, which makes them recompute the label sizes; each label must carry a
        /// fitter for GetComponent to return one.
        /// </summary>
        IEnumerator DelayedUpdatePositions()
        {
            yield return null;

            _contentCreditsAmountLabel.GetComponent<ContentSizeFitter>().enabled = false;
            _contentCellsAmountLabel.GetComponent<ContentSizeFitter>().enabled = false;
            _costCreditsAmountLabel.GetComponent<ContentSizeFitter>().enabled = false;
            _costCellsAmountLabel.GetComponent<ContentSizeFitter>().enabled = false;

            yield return null;

            _contentCreditsAmountLabel.GetComponent<ContentSizeFitter>().enabled = true;
            _contentCellsAmountLabel.GetComponent<ContentSizeFitter>().enabled = true;
            _costCreditsAmountLabel.GetComponent<ContentSizeFitter>().enabled = true;
            _costCellsAmountLabel.GetComponent<ContentSizeFitter>().enabled = true;
        }

        #endregion

        #region Factory

        /// <summary>
        /// Zenject factory that ShopView uses to create tiles; Create returns an injected instance.
        /// </summary>
        public class Factory : PlaceholderFactory<ShopProduct>
        {
        }

        #endregion
    }
}
