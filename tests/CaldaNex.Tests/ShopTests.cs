/*
 * Checks the shop from account loading through the purchase flows, each test running inside a
 * Backend that it disposes at the end. The requests the game sent are read with backend.Sent, and
 * the controllers are resolved through Backend.Main. ShopOpen reaches the Shop for a fresh player.
 * RegisteredShopOpen first registers an email, optionally pushes its verification, and waits out
 * the account reload before opening the Shop. The soft-currency tile waits for a confirmation
 * before buying, while the real-money tile depends on a verified email and on whether the store
 * purchase is paid.
 */
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Interfaces;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

namespace CaldaNex.Tests
{
    public class ShopTests
    {
        /// <summary>
        /// Tile of the store product, sparks_small, bought with real money.
        /// </summary>
        private const string CellsTile = "Shop/ShopView/_cellsContentRectTransform/ShopProduct(Clone)";
        /// <summary>
        /// Tile of the soft-currency product, credits_pack.
        /// </summary>
        private const string CreditsTile = "Shop/ShopView/_creditsContentRectTransform/ShopProduct(Clone)";
        private const string Notice = "StaticCanvas/Popups/NoticePopup(Clone)";

        [Fact]
        public void AccountLoadingLoadsTheProductsAndTheStoreReportsTheRealMoneyOne()
        {
            using var backend = new Backend();
            var game = new Game();

            Assert.True(game.WaitFor(States.Lounge));

            // The product list is requested once during the launch's account loading, and both
            // products load in this order.
            Assert.Single(backend.Sent("GET_PRODUCT_LIST"));
            var shop = Backend.Main.Resolve<IShopController>();
            Assert.True(shop.IsInitialized);
            Assert.Equal(new[] { "sparks_small", "credits_pack" }, shop.Products.Select(p => p.ProductId));
            // The store product's price is the store's (the data has none); the soft-currency one keeps its own.
            Assert.NotNull(shop.Products.Single(p => p.IsStoreProduct).Cost);
            Assert.Equal(50, shop.Products.Single(p => !p.IsStoreProduct).Cost.Value.Sparks);
        }

        [Fact]
        public void SoftCurrencyProductIsBoughtAfterTheConfirmation()
        {
            using var backend = new Backend();
            Game game = ShopOpen();
            // The count of item 7 before buying, summed over its stacks by Count.
            int before = Count(7);

            // Tapping the tile only opens the confirmation panel, so no purchase request has been
            // sent yet.
            game.Run("tap " + CreditsTile + "/_button");
            Engine.Frames(2);
            Assert.Empty(backend.Sent("INITIATE_PURCHASE"));
            // The GET_BALANCE count before confirming, so the wait below can see the refresh sent
            // after the purchase.
            int balanceRequests = backend.Sent("GET_BALANCE").Count;
            game.Run("tap Shop/ShopView/ConfirmationPanel/Confirm");
            Assert.True(Engine.RunUntil(() => Backend.Find<RewardPopup>() != null, 300));
            Assert.True(Engine.RunUntil(() => backend.Sent("GET_BALANCE").Count > balanceRequests, 100));

            Assert.Equal("credits_pack", (string)backend.Sent("INITIATE_PURCHASE").Single()["productId"]);
            // The purchase adds five of item 7, the reward popup lists both amounts, and the
            // confirmation panel closes.
            Assert.Equal(before + 5, Count(7));
            string screen = game.Touch.Screen();
            Assert.Contains("_amountText \"1000\"", screen);
            Assert.Contains("_amountText \"5\"", screen);
            Assert.DoesNotContain("ConfirmationPanel", screen);
        }

        [Fact]
        public void RealMoneyProductWithoutAVerifiedEmailOpensRegister()
        {
            using var backend = new Backend();
            Game game = ShopOpen();

            // Without a verified email the tile shows a notice asking to register; its center
            // button opens the register popup, and nothing is bought.
            game.Run("tap " + CellsTile + "/_button");
            Engine.Frames(2);
            Assert.Contains("Register your account", game.Touch.Screen());
            game.Run("tap " + Notice + "/_centerButton/Button");
            Engine.Frames(2);

            Assert.Contains("RegisterPopup(Clone)", game.Touch.Screen());
            Assert.Empty(backend.Sent("INITIATE_PURCHASE"));
        }

        [Fact]
        public void UnpaidRealMoneyPurchaseDeliversNothingAndAPaidOneRefusedWithAListedCodeStaysPending()
        {
            using var backend = new Backend();
            Game game = RegisteredShopOpen(backend, true);
            var log = new List<string>();
            // Collects every log message so the store's paid line can be searched for; the finally
            // block removes the handler so it does not outlive the test.
            Application.LogCallback keep = (message, trace, type) => log.Add(message);
            Application.logMessageReceived += keep;
            try
            {
                // Without PayNextPurchase the store leaves the purchase unpaid, so the declined
                // notice shows after INITIATE_PURCHASE, nothing is processed and no reward
                // appears.
                game.Run("tap " + CellsTile + "/_button");
                Assert.True(Engine.RunUntil(() => game.Touch.Screen().Contains("The payment was declined."), 300));
                Engine.Frames(30);

                Assert.Equal("sparks_small", (string)backend.Sent("INITIATE_PURCHASE").Single()["productId"]);
                Assert.Empty(backend.Sent("PROCESS_PURCHASE"));
                Assert.Null(Backend.Find<RewardPopup>());

                game.Run("tap " + Notice + "/_centerButton/Button");
                // Makes the next store purchase paid: this one reaches PROCESS_PURCHASE, but the
                // answer shows the validation notice, the log has the paid line and no confirmed
                // line, and no reward is delivered.
                UnityPurchasing.PayNextPurchase();
                game.Run("tap " + CellsTile + "/_button");
                Assert.True(Engine.RunUntil(() => game.Touch.Screen().Contains("The purchase could not be validated."), 300));
                Engine.Frames(30);

                Assert.Single(backend.Sent("PROCESS_PURCHASE"));
                Assert.Contains(log, m => m.Contains("sparks_small paid"));
                Assert.DoesNotContain(log, m => m.Contains("confirmed"));
                Assert.Null(Backend.Find<RewardPopup>());
            }
            finally
            {
                Application.logMessageReceived -= keep;
            }
        }

        [Fact]
        public void RealMoneyProductWaitsForTheRegisteredEmailToBeVerified()
        {
            using var backend = new Backend();
            Game game = RegisteredShopOpen(backend, false);

            game.Run("tap " + CellsTile + "/_button");
            Engine.Frames(2);
            Assert.Contains("Register your account", game.Touch.Screen());
            game.Run("tap " + Notice + "/_closeButton");
            // After the notice is closed, the playerRegistered push marks the email verified, and
            // the next tap goes on to INITIATE_PURCHASE.
            backend.Push("playerRegistered", null);
            Engine.Frames(2);
            game.Run("tap " + CellsTile + "/_button");

            Assert.True(Engine.RunUntil(() => backend.Sent("INITIATE_PURCHASE").Count == 1, 300));
        }

        private static Game ShopOpen()
        {
            var game = new Game();
            Assert.True(game.WaitFor(States.Lounge));
            // The tutorial source the launch opens has delivered its loot.
            Assert.True(Engine.RunUntil(() => PlayerPrefs.HasKey("TutorialSourceCollected"), 300));
            Engine.Frames(30);
            // Opens the Shop through Backend.Open rather than by tapping a tile.
            Backend.Open(States.Shop);
            Assert.True(game.WaitFor(States.Shop, 300));
            Engine.Frames(30);
            return game;
        }

        /// <summary>
        /// The Shop, for a player who registered an email and closed the notice saying so. When verified, the email is
        /// verified (the push playerRegistered) before the account loads again, so the account data reports it.
        /// </summary>
        private static Game RegisteredShopOpen(Backend backend, bool verified)
        {
            var game = new Game();
            Assert.True(game.WaitFor(States.Lounge));
            Backend.Main.Resolve<IAccountManagementController>().RegisterPlayer("Pilot", "pilot@example.com", "Secret123");
            if (verified)
            {
                // The verification is pushed only after the registration request has reached the
                // server.
                Assert.True(Engine.RunUntil(() => backend.Sent("REGISTER_PLAYER").Count == 1, 100));
                backend.Push("playerRegistered", null);
            }
            Assert.True(game.WaitFor(States.AccountLoadData, 300, blocked: true));
            // The account loads again; the Lounge is back once the loading view's scene is gone.
            Assert.True(Engine.RunUntil(() => game.View?.State == States.Lounge && !SceneManager.GetSceneByName("AccountLoadData").isLoaded, 1500));
            // Waits for the registration notice and an idle game before its center button closes
            // the notice.
            Assert.True(Engine.RunUntil(() => Backend.Find<CaldaNex.UI.Popup.NoticePopup>() != null && Game.Idle(), 300));
            game.Run("tap " + Notice + "/_centerButton/Button");
            Engine.Frames(30);
            Backend.Open(States.Shop);
            Assert.True(game.WaitFor(States.Shop, 300));
            Engine.Frames(30);
            return game;
        }

        private static int Count(int itemId)
        {
            // Sums the counts of every inventory stack with that item id, taking a null count as
            // 0.
            return Backend.Main.Resolve<IInventoryController>().Inventory.Items.Where(i => i.Id == itemId).Sum(i => i.Count ?? 0);
        }
    }
}
