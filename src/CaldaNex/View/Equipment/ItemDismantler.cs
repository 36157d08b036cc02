/*
 * Lets the player pick how many of one item to dismantle and previews the credits this yields.
 * SetItemCard loads a card's item, resets the chosen count to zero and sizes the slider to the
 * count available. The slider and the plus and minus buttons change the count, and each change
 * refreshes the label and rebuilds the reward preview. Dismantle sends the request, saving a
 * modified squad first. The response raises OnInventoryModified, goes to the reward service and
 * closes the info popup.
 */
using System;
using System.Collections.Generic;
using CaldaNex.Data.Cloudsync;
using CaldaNex.Data.Equipment;
using CaldaNex.Data.Responses;
using CaldaNex.Interfaces;
using CaldaNex.View.Formation;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex.View.Equipment
{
    public class ItemDismantler : MonoBehaviour, IInventoryModifier, IInitializable, IDisposable
    {
        #region Services & Factories

        private CaldaNex.Control.GamesparksController _gamesparksController;
        private IInventoryController _inventoryController;
        private ISquadController _squadController;
        private IAssetController _assetController;
        private ICloudSyncController _cloudsyncController;

        private SalaryReward.Factory _rewardFactory;

        private SignalBus _signalBus;

        private CaldaNex.View.Formation.ItemCard.Pool _itemPool;
        private CaldaNex.Control.RewardService _rewardService;

        #endregion

        #region Local Variables

        private CaldaNex.View.Formation.ItemCard _itemCard;
        private ItemData _item;
        /// <summary>
        /// A copy of the item whose Count is the amount chosen for dismantling, kept apart from
        /// _item.
        /// </summary>
        private ItemData _transaction;
        /// <summary>
        /// Most items that may be dismantled, as counted by the inventory controller for the
        /// current squad; it is the upper bound for the slider and for AddItem.
        /// </summary>
        private int _available;
        private List<SalaryReward> _costs;

        #endregion

        #region Serialized Variables

        [SerializeField] private Slider _slider;
        [SerializeField] private Localize _amountLabel;
        [SerializeField] private RectTransform _rewardsContainer;
        
        [SerializeField] private ItemInfoPopup _itemInfoPopup;

        #endregion

        public event EventHandler<ItemData[]> OnInventoryModified;
        public event EventHandler<ItemData[]> OnInventoryItemsChanged;

        #region Construction & Destruction Logic

        [Inject]
        public void Construct(
            ICloudSyncController cloudSyncController, 
            IAssetController assetController, 
            IInventoryController inventoryController,
            ISquadController squadController,
            CaldaNex.Control.GamesparksController gamesparksController,
            SignalBus signalBus,
            SalaryReward.Factory rewardFactory, 
            CaldaNex.View.Formation.ItemCard.Pool pool,
            CaldaNex.Control.RewardService rewardService)
        {
            _rewardService = rewardService;
            _cloudsyncController = cloudSyncController;
            _gamesparksController = gamesparksController;
            _inventoryController = inventoryController;
            _squadController = squadController;
            _rewardFactory = rewardFactory;
            _signalBus = signalBus;
            _itemPool = pool;
            _assetController = assetController;

            _costs = new List<SalaryReward>();
        }

        public void Initialize()
        {
            _inventoryController.Subscribe(this);
            _slider.interactable = true;
        }

        public void Dispose()
        {
            _inventoryController.Unsubscribe(this);
            _rewardsContainer.DestroyChildren();
            
            _costs.ForEach((x) => { Destroy(x.gameObject); });
            _costs.Clear();
        }

        #endregion

        #region Public Methods

        public void SetItemCard(CaldaNex.View.Formation.ItemCard itemCard)
        {
            _itemCard = itemCard;
            // The card must carry item data, because Value throws otherwise.
            var data = itemCard.ItemData.Value;

            // Guard and Pilot items can't be dismantled here: the panel is left as it is and not
            // shown, though the card has already been stored.
            if (data.Category == ItemCategory.Guard ||
                data.Category == ItemCategory.Pilot)
                return;

            if (_costs.IsNullOrEmpty())
                _costs = new List<SalaryReward>();
            _costs.ForEach((x) => { Destroy(x.gameObject); });
            _costs.Clear();

            _item = data;
            SetBaseValues(data);
            UpdateLabels();

            gameObject.SetActive(true);
        }

        public void Dismantle()
        {
            // Nothing is sent for a count of zero.
            if (_transaction.Count == 0)
                return;

            // Unsaved squad changes are submitted first, and the dismantle request goes out in
            // that callback whatever its result.
            if (_squadController.IsSquadModified)
            {
                _squadController.SubmitTemplateSquad(
                    _squadController.CurrentSquad,
                    result => { _gamesparksController.DismantleItems(_transaction, OnDismantle); });
            }
            else
            {
                _gamesparksController.DismantleItems(_transaction, OnDismantle);
            }
        }

        public void SetItem(float value)
        {
            // The slider's float is truncated, so 3.7 becomes 3.
            _transaction.Count = (int)value;
            UpdateLabels();
        }

        public void AddItem()
        {
            // Capped at _available; SubtractItem likewise stops at zero.
            if (_transaction.Count < _available)
                _transaction.Count++;

            UpdateLabels();
        }

        public void SubtractItem()
        {
            if (_transaction.Count > 0)
                _transaction.Count--;

            UpdateLabels();
        }

        public void DisplayItemStats()
        {
            _itemCard.DisplayStats();
        }

        #endregion

        #region Local Methods

        private void SetBaseValues(ItemData data)
        {
            _transaction = data;
            _transaction.Count = 0;
            _available = _inventoryController.GetAvailableItemCountDismantling(_squadController.CurrentSquad, _transaction);
             
            _slider.minValue = 0;
            _slider.maxValue = _available;
            // The slider starts at 1, or at 0 by clamping if nothing is available. UpdateLabels
            // right after sees it differ from the count of 0 and sets it back to 0.
            _slider.value = _slider.minValue + 1;
        }

        private void UpdateLabels()
        {
            // Keeps the slider in step when the count was changed through the buttons.
            if ((int)_slider.value != _transaction.Count.GetValueOrDefault())
            {
                _slider.value = _transaction.Count.GetValueOrDefault();
            }

            _amountLabel.BindFraction(_transaction.Count.GetValueOrDefault(), _available);
            RecalculateRewards();
        }

        private void RecalculateRewards()
        {
            // Only one preview entry exists at a time; the previous one is destroyed first.
            _costs.ForEach((x) => { Destroy(x.gameObject); });
            _costs.Clear();

            int value = GetRewards(_transaction);
            var reward = _rewardFactory.Create(
                _assetController.GetCurrencyIcon(Currencies.Credits),
                value,
                null,
                _rewardsContainer);
            
            reward.SetGainColor();

            _costs.Add(reward);
        }

        private int GetRewards(ItemData item)
        {
            // Matches the cached upgrade details by item Id.
            var data = _cloudsyncController.QueryCache<UpgradeDetailsCache, UpgradeDetails>(x => x.itemID == item.Id);
            // The per-item price grows with each level above 1. Base 100, increase 1, level 3 and
            // count 2 give (100 + 100 * 1 * 2) * 2 = 600, which is then cast to int.
            return (int)((data.baseCost.credits + (data.baseCost.credits *  data.baseCostIncrease * (item.Level - 1))) * item.Count);
        }

        private void OnDismantle(DismantleItemResponse response)
        {
            // Listeners get the item with its remaining count taken from the response.
            OnInventoryModified?.Invoke(this, new[] {response.RemainingItemCount.ItemData});
            _rewardService.ProcessRewards(response);
            _itemInfoPopup?.Close();
        }

        #endregion
    }
}
