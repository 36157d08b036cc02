/*
 * Builds the shop screen on load: products from the shop controller are sorted by cost and
 * content, turned into ShopProduct tiles in the cells or credits container, and played in with an
 * animation sequencer. Clicks come back through AttemptToBuy. It either opens a register notice,
 * buys a store product directly, or shows a confirmation panel holding its own tile;
 * ConfirmPurchaseProduct then buys that product and closes the panel. Panel heights are fitted one
 * frame after the tiles are created. On iOS a disclaimer is shown and store product buttons are
 * disabled. Tiles stay in _shopProducts until OnDispose destroys them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Data.Shop;
using CaldaNex.Interfaces;
using CaldaNex.UI.Animation;
using CaldaNex.UI.GamesparksUIUpdates.Player;
using CaldaNex.UI.Popup;
using I2.Loc;
using UnityEngine;
using Zenject;

namespace CaldaNex.View.Shop
{
    public class ShopView : BaseView
    {
        #region Unity Fields

        [SerializeField] RectTransform _cellsPanelRectTransform = default;
        [SerializeField] RectTransform _creditsPanelRectTransform = default;

        [SerializeField] RectTransform _cellsContentRectTransform = default;
        [SerializeField] RectTransform _creditsContentRectTransform = default;

        [SerializeField] GameObject _confirmationPanelGameObject = default;
        [SerializeField] RectTransform _confirmationPanelShopProductContainer = default;

        [SerializeField] GameObject _cellsDisclaimerPanelGO = default;
        [SerializeField] UIAnimationSequencer _uiAnimationSequencer = default;

        #endregion

        #region Private Variables

        /// <summary>
        /// Category ids compared exactly against Product.CategoryId to pick a container.
        /// </summary>
        const string CellsCategory = "cells";
        const string CreditsCategory = "credits";

        IShopController _shopController = default;
        IAnalyticsController _analyticsController = default;

        ShopProduct.Factory _shopProductFactory = default;
        Register.Factory _registerFactory = default;
        SignalBus _signalBus = default;

        /// <summary>
        /// Stays null until CreateShopProducts gets past its initialization check.
        /// </summary>
        List<ShopProduct> _shopProducts = default;

        /// <summary>
        /// The tile inside the confirmation panel; ShowConfirmationPanel sets it and
        /// HideConfirmationPanel clears it.
        /// </summary>
        ShopProduct _confirmationPanelShopProduct = default;

        Data.Player.PlayerEmail _email = default;

        #endregion

        #region Constructors

        [Inject]
        public void Construct(IShopController shopController, IAnalyticsController analyticsController, ShopProduct.Factory shopProductFactory, Register.Factory registerFactory, SignalBus signalBus, Data.Player.PlayerEmail playerEmail)
        { 
            _email = playerEmail;
            _signalBus = signalBus;
            _shopController = shopController;
            _analyticsController = analyticsController;

            _shopProductFactory = shopProductFactory;
            _registerFactory = registerFactory;
        }

        #endregion

        #region Base View Implementation

        protected override void OnLoad(params object[] parameters)
        {
            CreateShopProducts();
        }

        /// <summary>
        /// Destroy is given each tile's GameObject, so the tile objects are removed from the
        /// hierarchy. The list is null if loading returned early, so nothing is destroyed then.
        /// </summary>
        protected override void OnDispose()
        {
            if (_shopProducts == null)
            {
                return;
            }

            foreach (var shopProduct in _shopProducts)
            {
                Destroy(shopProduct.gameObject);
            }

            // Emptying the list keeps a later dispose from touching tiles that were already
            // destroyed.
            _shopProducts.Clear();
        }

        #endregion

        public void ShowConfirmationPanel(Product product)
        {
            _confirmationPanelShopProduct = _shopProductFactory.Create();

            _confirmationPanelGameObject.SetActive(true);
            // The panel tile is built with its button off, so clicking it cannot start another
            // purchase.
            _confirmationPanelShopProduct.Initialize(product, _confirmationPanelShopProductContainer, this, false);
        }

        public void HideConfirmationPanel()
        {
            // Requires the confirmation panel to be shown, since the field is null otherwise.
            Destroy(_confirmationPanelShopProduct.gameObject);
            _confirmationPanelShopProduct = null;

            _confirmationPanelGameObject.SetActive(false);
        }

        public void AttemptToBuy(Product product)
        {
            // Store products need a verified email. Without one, a register notice is shown whose
            // button creates the register view through its factory. With one, the purchase starts
            // at once and skips the confirmation panel.
            if (product.IsStoreProduct)
            {
                if (_email == null || !_email.IsVerified)
                {
                    ShowRegisterPopup(() =>
                    {
                        _registerFactory.Create();
                    });
                }
                else
                {
                    DirectConfirmPurchaseProduct(product);
                }
            }
            else
            {
                ShowConfirmationPanel(product);
            }

            // The click is reported to analytics in every branch, including when the purchase
            // waits on registration.
            _analyticsController.ReportStoreItemClick(product);
        }

        public void ConfirmPurchaseProduct()
        {
            // The product id is read before HideConfirmationPanel clears the field.
            _shopController.PurchaseProduct(_confirmationPanelShopProduct.Product.ProductId);

            HideConfirmationPanel();
        }

        #region Private Methods

        void CreateShopProducts()
        {
            // If the controller is not initialized, nothing is built and IsLoadingCompleted is not
            // set here.
            if (!_shopController.IsInitialized)
            {
                return;
            }

            _shopProducts = new List<ShopProduct>();

            // Sorts ascending by cost price, then cost sparks, cost credits, content sparks and
            // content credits; null keys sort before any value, so products without a cost come
            // first.
            var products = _shopController.Products
                .OrderBy(o => o.Cost?.DecimalPrice)
                .ThenBy(o => o.Cost?.Sparks)
                .ThenBy(o => o.Cost?.Credits)
                .ThenBy(o => o.Content?.Sparks)
                .ThenBy(o => o.Content?.Credits)
                .ToList();

            foreach (var product in products)
            {
                // A category other than "cells" or "credits" yields a null container.
                var shopContainer = GetContainerByProductCategory(product);

                var shopProduct = _shopProductFactory.Create();

                // Only products with a cost get a clickable button, and any product without a cost
                // also turns on the disclaimer panel.
                shopProduct.Initialize(product, shopContainer, this, product.Cost.HasValue);

                _shopProducts.Add(shopProduct);

                if (!product.Cost.HasValue)
                {
                    _cellsDisclaimerPanelGO.SetActive(true);
                }
            }

            // Tiles animate in their sorted order because the sequencer list is rebuilt from
            // _shopProducts.
            BuildAnimationSequencer();
            _uiAnimationSequencer.SetAllToInitialState();
            _uiAnimationSequencer.Play(() =>
            {
            });

            IsLoadingCompleted = true;

            // Sizes are read a frame later so the content containers have grown to fit the new
            // tiles.
            StartCoroutine(DelayedConfigurePanelSizes());

            CheckPlatformShowDisclaimerPanel();
        }

        void DirectConfirmPurchaseProduct(Product product)
        {
            _shopController.PurchaseProduct(product.ProductId);
        }

        void ShowRegisterPopup(Action callback)
        {
            var button = Data.UI.NoticeButtonData.Factory.WithoutIconGreenSetup(Data.UI.ButtonTextId.Register, () =>
            {
                callback?.Invoke();
            });
            var message = ScriptLocalization.Notices.registerWarning;
            var headline = ScriptLocalization.Notices.RegisterHeadlineText;

            _signalBus.Fire(new NoticePopup.Signal(headline, message, button, () =>
            {
            }));
        }

        IEnumerator DelayedConfigurePanelSizes()
        {
            yield return null;

            ConfigurePanelSizes();
        }

        void CheckPlatformShowDisclaimerPanel()
        {
            // On iOS the disclaimer is always shown and store product tiles stop taking clicks.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                _cellsDisclaimerPanelGO.SetActive(true);

                foreach (var shopProduct in _shopProducts)
                {
                    if (shopProduct.Product.IsStoreProduct)
                    {
                        shopProduct.DisableButtonInteraction();
                    }
                }
            }
        }

        void ConfigurePanelSizes()
        {
            // Each panel keeps its width and takes the content height plus 30; for example,
            // content 400 high gives a panel 430 high.
            _cellsPanelRectTransform.sizeDelta = new Vector2(_cellsPanelRectTransform.sizeDelta.x, _cellsContentRectTransform.sizeDelta.y + 30);
            _creditsPanelRectTransform.sizeDelta = new Vector2(_creditsPanelRectTransform.sizeDelta.x, _creditsContentRectTransform.sizeDelta.y + 30);
        }

        RectTransform GetContainerByProductCategory(Product product)
        {
            RectTransform rectTransform = null;

            if (product.CategoryId == CellsCategory)
            {
                rectTransform = _cellsContentRectTransform;
            }
            else if (product.CategoryId == CreditsCategory)
            {
                rectTransform = _creditsContentRectTransform;
            }

            return rectTransform;
        }

        void BuildAnimationSequencer()
        {
            // The list is replaced rather than appended to, so groups from an earlier load are not
            // kept.
            _uiAnimationSequencer.UIAnimationGroups = new List<UIAnimationGroup>();

            foreach (var shopProduct in _shopProducts)
            {
                _uiAnimationSequencer.UIAnimationGroups.Add(shopProduct.ShowAnimationGroup);
            }
        }
        #endregion
    }
}
