/*
 * Runs the in-game shop: it builds the product list from cloud-sync caches or a server request,
 * registers store products with Unity IAP and copies the store's localized prices onto them. A
 * purchase starts on the backend. A "Completed" answer delivers items at once, while "Pending"
 * returns a transaction id and opens the platform store purchase. The store then calls
 * ProcessPurchase, which sends the receipt and that id back to the backend and confirms the store
 * purchase only once the backend has answered. Delivered items raise both item events and a reward
 * popup signal. IsInitialized and IsInitializing are shared by every load path and gate
 * PurchaseProduct.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Data;
using CaldaNex.Data.Shop;
using CaldaNex.Data.UI;
using CaldaNex.Data.Common;
using CaldaNex.Data.Equipment;
using CaldaNex.Data.Characters;
using CaldaNex.Data.Cloudsync;
using CaldaNex.Data.Responses;
using CaldaNex.UI.Popup;
using CaldaNex.Interfaces;
using UnityEngine;
using UnityEngine.Purchasing;
using Zenject;
using Product = CaldaNex.Data.Shop.Product;

namespace CaldaNex.Control
{
    public class ShopController : IShopController, IGSInitialize, IStoreListener, IInventoryModifier
    {
        /// <summary>
        /// Used to raise notice and reward popups for purchase results and errors.
        /// </summary>
        private readonly SignalBus _signalBus;
        private const string ProductTitleFirstLineLocalizationSuffix = "_first";
        private const string ProductTitleSecondLineLocalizationSuffix = "_second";

        private readonly GamesparksController _gamesparksController;
        private readonly IDatabaseController _databaseController;
        private readonly IAssetController _assetController;
        private readonly ILocalizationController _localizationController;
        private readonly IAnalyticsController _analyticsController;
        private readonly ICharacterController _characterController;
        /// <summary>
        /// Both stay null until Unity IAP calls OnInitialized. The load paths check them to decide
        /// whether purchasing still needs setting up.
        /// </summary>
        private IStoreController _storeController;
        private IExtensionProvider _extensionProvider;
        /// <summary>
        /// Holds only store products that were available to purchase at store initialization. It
        /// stays empty until then, so price updates before that point change nothing.
        /// </summary>
        private List<UnityEngine.Purchasing.Product> _storeProducts = new List<UnityEngine.Purchasing.Product>();
        /// <summary>
        /// Set when the backend answers "Pending" and passed to the backend in ProcessPurchase.
        /// Only one is held, so a later pending purchase overwrites it.
        /// </summary>
        private string _pendingTransactionId;

        /// <summary>
        /// If the backend's receipt validation fails with one of these codes, the store purchase is
        /// left unconfirmed so the store can hand it to ProcessPurchase again. Any other error code
        /// confirms it.
        /// </summary>
        private readonly string[] _errorCodesToKeepPurchasePending = new []
        {
            "invalid-playerId",
            "transaction-for-another-player",
            "purchase-validation-error-1",
            "purchase-validation-error-3",
            "purchase-validation-error-4",
            "purchase-validation-failed",
        };
        
        public int Priority => 0;
        public bool IsInitialized { get; private set; }
        public bool IsInitializing { get; private set; }
        public bool IsBlocking => false;
        
        public void Initialize()
        {
            // Calls made while a load is running or after it has finished are ignored.
            if(IsInitialized || IsInitializing) return;
            GetProductList();
        }

        public void Initialize(bool force)
        {
            // With force set, the product list is reloaded even if already loaded or loading.
            if(!force)
                if(IsInitialized || IsInitializing) return;
            
            GetProductList();
        }

        private readonly ICloudSyncController _cloudSyncController;

        [Inject]
        public ShopController(SignalBus signalBus, GamesparksController gamesparksController, IDatabaseController databaseController, IAssetController assetController, ILocalizationController localizationController, IAnalyticsController analyticsController, IInventoryController inventoryController, ICharacterController characterController, ICloudSyncController cloudSyncController)
        {
            // Registers this controller with the inventory controller, which can then hear
            // OnInventoryModified whenever a purchase delivers items.
            inventoryController.Subscribe(this);
            _cloudSyncController = cloudSyncController;
            _signalBus = signalBus;
            _gamesparksController = gamesparksController;
            _databaseController = databaseController;
            _assetController = assetController;
            _localizationController = localizationController;
            _analyticsController = analyticsController;
            _characterController = characterController;
            IsInitialized = false;
        }
        
        public event EventHandler<ItemData[]> OnItemsReceived;
        
        public List<Product> Products { get; private set; }

        /// <summary>
        /// Loads products from the local caches when both hold data, otherwise from the server.
        /// Either way it ends by setting IsInitialized, possibly only after the async store setup.
        /// </summary>
        public void GetProductList()
        {
            IsInitializing = true;
            IsInitialized = false;

            // Registers this same method with the cloud sync controller for the product and
            // package caches.
            _cloudSyncController.AddWatcher<ProductsCache, ProductSynced>(GetProductList);
            _cloudSyncController.AddWatcher<PackagesCache, Content>(GetProductList);

            var cachedProducts = _cloudSyncController.QueryCacheWhere<ProductsCache, ProductSynced>(x => x != null);
            var cachedPackages = _cloudSyncController.QueryCacheWhere<PackagesCache, Content>(x => x._id != null);
            
            // Both caches must be non-null and non-empty. If either is missing, the whole list
            // comes from the server instead.
            if (cachedProducts != null && cachedPackages != null && cachedProducts.Count > 0 && cachedPackages.Count > 0)
            {
                Products = new List<Product>();
                
                foreach (var product in cachedProducts)
                {
                    // Each cached product is cast to the shop Product type. Its package is then
                    // linked by matching the package's _id.oid to the product's Content id, and it
                    // stays null if none matches.
                    var converted = (Product)product;
                    converted.Content = cachedPackages.FirstOrDefault(x => x._id.oid == product.Content);
                    Products.Add(converted);
                }
                
                // Unity IAP is set up only once. Later reloads with a live store controller finish
                // initialization straight away.
                if (_storeController == null || _extensionProvider == null)
                {
                    InitializePurchasing();
                }
                else
                {
                    IsInitialized = true;
                    IsInitializing = false;
                }
                
                UpdateProductPrices();
            }
            else
            {
                // A failed server request still marks the shop initialized and not initializing,
                // so callers stop waiting.
                _gamesparksController.GetProductList(OnGetProductListResponseReceived, error =>
                {
                    IsInitialized = true;
                    IsInitializing = false;
                });
            }
        }
        
        private void OnGetProductListResponseReceived(GetProductListResponse response)
        {
            Products = response.Products.ToList();
            
            UpdateProductPrices();
            
            // On the first load, initialization finishes in OnInitialized or OnInitializeFailed
            // instead of here.
            if(_storeController == null || _extensionProvider == null)
            {
                InitializePurchasing();
                return;
            }
            
            IsInitialized = true;
            IsInitializing = false;
        }
        
        /// <summary>
        /// Registers only products flagged IsStoreProduct, each with the type parsed from its
        /// ProductType string. UnityPurchasing.Initialize reports back asynchronously through
        /// OnInitialized or OnInitializeFailed.
        /// </summary>
        private void InitializePurchasing()
        {
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            foreach (var product in Products)
            {
                if (product.IsStoreProduct)
                {
                    builder.AddProduct(product.ProductId, GetProductType(product));
                }
            }

            UnityPurchasing.Initialize(this, builder);
        }

        public void OnInitialized(IStoreController storeController, IExtensionProvider extensionProvider)
        {
            _storeController = storeController;
            _extensionProvider = extensionProvider;
            _storeProducts = new List<UnityEngine.Purchasing.Product>();
            
            // Products the store marks unavailable are dropped, so they get no store price and
            // cannot be found for a pending store purchase.
            foreach (var storeSeller in storeController.products.all)
            {
                if(storeSeller.availableToPurchase)
                    _storeProducts.Add(storeSeller);
            }

            // Called here because prices from earlier loads were skipped while the store list was
            // still empty.
            UpdateProductPrices();
            
            IsInitialized = true;
            IsInitializing = false;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            // Store failure still ends initialization. The store controller stays null, so only
            // purchases the backend completes by itself can go through.
            IsInitialized = true;
            IsInitializing = false;
            Debug.LogError($"ShopController: OnInitializeFailed. {error}");
        }

        public void PurchaseProduct(string productId)
        {
            // Purchases are refused until a load path has set IsInitialized.
            if (!IsInitialized)
            {
                Debug.LogError("ShopController: Shop not initialized, can not purchase " + productId + "!");
                return;
            }

            var product = Products.FirstOrDefault(x => x.ProductId == productId);
            
            if (product == null || product.ProductId == null)
            {
                Debug.LogError("ShopController: Product with id " + productId + " not found!");
                return;
            }
            
            // The backend decides whether the purchase completes directly or needs a store
            // transaction. Initiation errors are logged and shown in a notice popup.
            _gamesparksController.InitiatePurchase(response => OnInitiatePurchaseResponseReceived(response, productId),
                error =>
                {
                    Debug.LogError("Purchase of product with id " + productId + " could not be initiated!" + "\nCode: " + error.Code + ". " + "Message: " + error.Message);
                    _signalBus.Fire(new NoticePopup.Signal(ButtonTextId.Ok, error)); 
                },
                productId
            );
        }

        public string GetProductTitle1ByTitleId(string titleId)
        {
            // The key is the title id plus the suffix, so "gem_pack" looks up "gem_pack_first" in
            // the "Shop/Product" category. The second-line method below uses "_second" in the same
            // way.
            return _localizationController.GetTranslation($"{titleId}{ProductTitleFirstLineLocalizationSuffix}", "Shop/Product");
        }
        
        public string GetProductTitle2ByTitleId(string titleId)
        {
            return _localizationController.GetTranslation($"{titleId}{ProductTitleSecondLineLocalizationSuffix}", "Shop/Product");
        }

        private void OnInitiatePurchaseResponseReceived(InitiatePurchaseResponse initiatePurchaseResponse, string productId)
        {
            switch (initiatePurchaseResponse.Result)
            {
                case "Completed":
                    // The backend has already granted the purchase, so the balance is refreshed
                    // and any items are announced without involving the platform store.
                    _characterController.CheckBalance();
                    
                    if (initiatePurchaseResponse.Content?.ItemsData != null)
                    {
                        OnInventoryModified?.Invoke(this, initiatePurchaseResponse.Content.Value.ItemsData);
                        OnItemsReceived?.Invoke(this, initiatePurchaseResponse.Content.Value.ItemsData);
                    }
                    
                    SendShowRewardPopupSignal(initiatePurchaseResponse.Content);
                    break;
                
                case "Pending":
                {
                    // Looks the product up only among the store products that were available at
                    // initialization.
                    var confirmationProduct = _storeProducts.FirstOrDefault(x => x.definition.id == productId);
                    _pendingTransactionId = initiatePurchaseResponse.TransactionId;
                    // The backend's transaction id goes to the store as the purchase payload and
                    // is kept for ProcessPurchase.
                    _storeController.InitiatePurchase(confirmationProduct, initiatePurchaseResponse.TransactionId);
                    break;
                }
                default:
                    Debug.LogError($"Purchase of product with id {productId} could not be initiated!");
                    break;
            }
        }

        // When a purchase is successful, this method will be called
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            // Ids are compared ordinally, that is, case-sensitively. A purchase for a product the
            // store does not list stays pending and is not sent to the backend.
            if (!_storeController.products.all.Any(x => x.definition.id.Equals(args.purchasedProduct.definition.id, StringComparison.Ordinal)))
            {
                Debug.Log($"ShopController: ProcessPurchase: FAIL. Unrecognized product: '{args.purchasedProduct.definition.id}'");
                return PurchaseProcessingResult.Pending;
            }
            
            Debug.Log($"ShopController: ProcessPurchase: PASS. Product: '{args.purchasedProduct.definition.id}'");

            // Sends the purchase event data and the stored transaction id to the backend for
            // validation. On success, OnProcessPurchaseResponseReceived confirms the purchase and
            // delivers the items.
            _gamesparksController.ProcessPurchase(
                x => OnProcessPurchaseResponseReceived(x, args.purchasedProduct),
                error => 
                {
                    Debug.LogError($"ShopController: ProcessPurchase error for product '{args.purchasedProduct.definition.id}'.\nCode: {error.Code}. Message: {error.Message}");
                    _signalBus.Fire(new NoticePopup.Signal(ButtonTextId.Ok, error));
                    
                    bool canConfirmPurchase = false;
                    
                    foreach (var errorCode in _errorCodesToKeepPurchasePending)
                    {
                        if (error.Code == errorCode)
                        {
                            canConfirmPurchase = true;
                        }
                    }

                    // The flag is true only for the listed codes, and in that case the purchase is
                    // left pending. For every other error the purchase is confirmed.
                    if (!canConfirmPurchase)
                    {
                        _storeController.ConfirmPendingPurchase(args.purchasedProduct);
                    }
                }, args, _pendingTransactionId);

            // Always Pending. Completion happens later through ConfirmPendingPurchase in the
            // backend callbacks.
            return PurchaseProcessingResult.Pending;
        }

        private void OnProcessPurchaseResponseReceived(ProcessPurchaseResponse response, UnityEngine.Purchasing.Product product)
        {
            // The store purchase is confirmed first. The IAP transaction is then reported to
            // analytics, and only after that are the items and rewards announced.
            _storeController.ConfirmPendingPurchase(product);
            _analyticsController.ReportIAPTransaction(product);
            
            if (response.Content?.ItemsData != null)
            {
                OnInventoryModified?.Invoke(this, response.Content.Value.ItemsData);
                OnItemsReceived?.Invoke(this, response.Content.Value.ItemsData);
            }
            
            SendShowRewardPopupSignal(response.Content);
        }

        /// <summary>
        /// Store-side failures are shown to the player and logged. No backend call is made.
        /// </summary>
        public void OnPurchaseFailed(UnityEngine.Purchasing.Product product, PurchaseFailureReason failureReason)
        {
            _signalBus.Fire(new NoticePopup.Signal(ButtonTextId.Ok, failureReason));
            Debug.LogError($"ShopController: OnPurchaseFailed received for product:{product.definition.id}. Reason:{failureReason}");
        }

        private void SendShowRewardPopupSignal(Content? content)
        {
            // A null content means nothing is shown.
            if (content == null) return;

            var balance = new GSBalance();
            var creditsAmount = content.Value.Credits ?? 0;
            var sparksAmount = content.Value.Sparks ?? 0;

            // Only positive amounts are set. Content with Credits 500 and Sparks null gives a
            // balance with Credits 500 and Sparks untouched.
            if (creditsAmount > 0)
            {
                balance.Credits = creditsAmount;
            }
                
            if (sparksAmount > 0)
            {
                balance.Sparks = sparksAmount;
            }
                
            _signalBus.Fire(new RewardPopup.Signal
            (
                content.Value.ItemsData ?? new ItemData[0], 
                balance,
                xpChangePayload: null
            ));
        }

        /// <summary>
        /// Matches each available store product to shop products by id and replaces their Cost with
        /// the store's localized price string and decimal value. Products with no store match keep
        /// their existing Cost.
        /// </summary>
        private void UpdateProductPrices()
        {
            foreach(var storeSeller in _storeProducts)
            {
                foreach(var product in Products)
                {
                    if(storeSeller.definition.id == product.ProductId)
                    {
                        product.Cost = new Data.Shop.Cost
                        {
                            Price = storeSeller.metadata.localizedPriceString,
                            DecimalPrice = storeSeller.metadata.localizedPrice
                        };
                    }
                }
            }
        }

        private static ProductType GetProductType(Product product)
        {
            // Parsing ignores case. If the string does not parse, the enum's default value is
            // returned.
            Enum.TryParse(product.ProductType, true, out ProductType productType);
            return productType;
        }

        /// <summary>
        /// Raised together with OnItemsReceived, with the same items, when a purchase delivers
        /// them. This is the event the inventory controller hears through the subscription made in
        /// the constructor.
        /// </summary>
        public event EventHandler<ItemData[]> OnInventoryModified;
        public event EventHandler<ItemData[]> OnInventoryItemsChanged;
    }
}
