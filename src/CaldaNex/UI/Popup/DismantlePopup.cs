/*
 * Shows a popup where the player picks how many copies of one inventory item to dismantle, and
 * previews the credits that would be returned. The item arrives through Signal at injection.
 * SetItem spawns its card, and SetBaseValues caps the amount at the count available for the
 * current squad. UpdateLabels keeps the slider, fraction label, confirm button and reward preview
 * in step with the chosen count. Dismantle sends the request, OnDismantle passes the returned
 * rewards to the reward service and closes, and Dispose removes the spawned UI and tells the
 * Manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Control;
using CaldaNex.Data.Cloudsync;
using CaldaNex.Data.Common;
using CaldaNex.Data.Equipment;
using CaldaNex.Data.FTUE;
using CaldaNex.Data.Responses;
using CaldaNex.Interfaces;
using CaldaNex.View.Formation;
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex.UI.Popup
{
    /// <summary>
    /// Registers with the inventory controller as an IInventoryModifier in Construct, and
    /// unregisters in OnDestroy.
    /// </summary>
    public class DismantlePopup : BasePopup, IInventoryModifier
    {
        public class Factory : PlaceholderFactory<Signal, DismantlePopup>
        {
        }
        
        /// <summary>
        /// Carries the item the popup is opened for; Construct reads it once.
        /// </summary>
        public class Signal
        {
            public readonly ItemData Item;
            public Signal(ItemData item)
            {
                Item = item;
            }
        }
        
        public class Manager : PopupManager<Signal, DismantlePopup, Factory>
        {
            [Inject]
            public Manager(SignalBus signalBus, Factory factory, Transform parent) : base(signalBus, factory, parent)
            {
            }
        }
        
        private GamesparksController _gamesparksController;
        private IInventoryController _inventoryController;
        private ISquadController _squadController;
        private IAssetController _assetController;
        private ICloudSyncController _cloudsyncController;
        private SalaryReward.Factory _rewardFactory;
        private SignalBus _signalBus;
        private ItemCard.Pool _itemPool;
        private RewardService _rewardService;
        private Manager _manager;
        
        private ItemCard _card;
        private ItemData _item;
        /// <summary>
        /// Assigned from the item passed to SetItem. Its Count holds the number of copies chosen,
        /// kept between 0 and _available by the slider range, AddItem and SubtractItem.
        /// </summary>
        private ItemData _transaction;
        /// <summary>
        /// Copies that may be dismantled for the current squad; this is also the slider maximum.
        /// </summary>
        private int _available;
        /// <summary>
        /// Reward preview entries spawned by RecalculateRewards, destroyed before each rebuild and
        /// in Dispose.
        /// </summary>
        private List<SalaryReward> _costs;
        [SerializeField] private FusionButton _button;
        /// <summary>
        /// Taken from the confirm button in Construct. While its Holding is true, SetItem and the
        /// count changers return early, so the amount cannot change mid-confirm.
        /// </summary>
        private HoldToConfirm _dismantleButtonHoldToConfirm;
        [SerializeField] private Slider _slider;
        [SerializeField] private Localize _amountLabel;
        [SerializeField] private RectTransform _itemContainer;
        [SerializeField] private RectTransform _rewardsContainer;

        [Inject]
        public void Construct(ICloudSyncController cloudSyncController, IAssetController assetController, IInventoryController inventoryController, ISquadController squadController, GamesparksController gamesparksController, SignalBus signalBus, SalaryReward.Factory rewardFactory, ItemCard.Pool pool, Signal signal, Manager manager, RewardService rewardService)
        {
            _rewardService = rewardService;
            // Must be fetched before SetItem below, which reads Holding.
            _dismantleButtonHoldToConfirm = _button.GetComponent<HoldToConfirm>();
            _cloudsyncController = cloudSyncController;
            _gamesparksController = gamesparksController;
            _inventoryController = inventoryController;
            _squadController = squadController;
            _rewardFactory = rewardFactory;
            _signalBus = signalBus;
            _itemPool = pool;
            _assetController = assetController;
            _manager = manager;
            _costs = new List<SalaryReward>();
            SetItem(signal.Item);
            _inventoryController.Subscribe(this);
            _slider.interactable = true;
        }

        private void OnDestroy()
        {
            _inventoryController.Unsubscribe(this);
        }

        /// <summary>
        /// Locks the slider while the confirm button is held; the release handler unlocks it.
        /// </summary>
        public void OnDismantleButtonPressed()
        {
            _slider.interactable = false;
        }
        
        public void OnDismantleButtonReleased()
        {
            _slider.interactable = true;
        }
        
        /// <summary>
        /// Reward entries and the item card are cleared first, then Manager.HandleDispose runs,
        /// then the popup object is destroyed.
        /// </summary>
        public void Dispose()
        {
            _rewardsContainer.DestroyChildren();
            _costs.ForEach(x => Destroy(x.gameObject));
            _costs.Clear();
            if (_card)
            {
                _itemPool?.Despawn(_card);
                _card = null;
            }
            _manager.HandleDispose();
            Destroy(gameObject);
        }
        
        private void SetItem(ItemData data)
        {
            if (_dismantleButtonHoldToConfirm.Holding)
            {
                return;
            }
            
            // Guard and Pilot items return before anything is built, so the popup is never
            // activated for them.
            if (data.Category == ItemCategory.Guard || data.Category == ItemCategory.Pilot)
            {
                return;
            }

            if (_costs.IsNullOrEmpty())
            {
                _costs = new List<SalaryReward>();
            }
            else
            {
                _costs.Clear();
            }
            
            _costs.ForEach(x => Destroy(x.gameObject));
            _costs.Clear();

            _item = data;
            CreateItem(_item);
            SetBaseValues(data);
            UpdateLabels();
            
            gameObject.SetActive(true);
        }
        
        private void CreateItem(ItemData item)
        {
            if (_card)
            {
                _itemPool.Despawn(_card);
                _card = null;
            }
            _card = _itemPool.Spawn(new ItemCard.CreationParams(item, _itemContainer, false, ItemCard.CreationParams.ContextType.ItemInfoPopup));
        }

        private void SetBaseValues(ItemData data)
        {
            _transaction = data;
            // Starts the chosen amount at zero; UpdateLabels then reconciles the slider to this
            // Count.
            _transaction.Count = 0;
            // The available count is looked up for the current squad and becomes the slider's
            // upper bound.
            _available = _inventoryController.GetAvailableItemCountDismantling(_squadController.CurrentSquad, _transaction);
            _slider.minValue = 0;
            _slider.maxValue = _available;
            // Unity clamps the value to the slider range, so with no copies available it stays at
            // 0.
            _slider.value = _slider.minValue + 1;
        }
        
        private void UpdateLabels()
        {
            // Count is the source of truth. If the slider reads 1 while Count is 0, the slider is
            // moved back to 0 and the button below is disabled.
            if ((int)_slider.value != _transaction.Count.GetValueOrDefault()) 
            {
                _slider.value = _transaction.Count.GetValueOrDefault();
            }

            _amountLabel.BindFraction(_transaction.Count.GetValueOrDefault(), _available);

            if (_button)
            {
                // The confirm button is enabled only for a non-zero amount.
                _button.interactable = _slider.value > 0;
            }
            RecalculateRewards();
        }

        /// <summary>
        /// Rebuilds the preview from scratch as a single credits entry, so repeated calls never
        /// stack entries.
        /// </summary>
        private void RecalculateRewards()
        {
            _costs.ForEach(x => Destroy(x.gameObject));
            _costs.Clear();

            var credits = GetRewards(_transaction);
            var creditsEntry = _rewardFactory.Create(_assetController.GetCurrencyIcon(Currencies.Credits, 0), credits, null, _rewardsContainer);
            _costs.Add(creditsEntry);
        }

        private int GetRewards(ItemData item)
        {
            var metaResponse = _cloudsyncController.QueryCache<UpgradeDetailsCache, UpgradeDetails>(x => x.itemID == item.Id);
            // Credits per copy grow linearly with level, then scale by the count. For example,
            // base 100, increase 20, level 3 and count 2 give (100 + 20 * 2) * 2 = 280; a level 1
            // item earns just the base cost per copy.
            return (int)((metaResponse.baseCost.credits + (metaResponse.baseCostIncrease * (item.Level - 1))) * item.Count);
        }

        /// <summary>
        /// A zero amount sends nothing.
        /// </summary>
        public void Dismantle()
        {
            if (_transaction.Count == 0)
            {
                return;
            }
            
            // A modified squad is submitted first and the dismantle request is sent from its
            // callback, so the request follows the squad save. The callback's result is not
            // checked.
            if (_squadController.IsSquadModified)
            {
                _squadController.SubmitTemplateSquad(_squadController.CurrentSquad, result =>
                {
                    _gamesparksController.DismantleItems(_transaction, OnDismantle);
                });
            }
            else
            {
                _gamesparksController.DismantleItems(_transaction, OnDismantle);
            }
        }

        /// <summary>
        /// Merges the optional refund into the delivered rewards so the reward service handles both
        /// in one call, then closes the popup.
        /// </summary>
        private void OnDismantle(DismantleItemResponse obj)
        {
            var rewards = obj.RewardsDelivered.ToList();
            if (obj.Refund != null)
            {
                rewards.Add((Reward)obj.Refund);
            }

            _rewardService.ProcessRewards(rewards);
            
            Close();
        }
        
        /// <summary>
        /// Slider handler: the float value is truncated to an int count.
        /// </summary>
        public void SetItem(float value)
        {
            if (_dismantleButtonHoldToConfirm.Holding)
            {
                return;
            }
            
            _transaction.Count = (int)value;
            UpdateLabels();
        }

        public void AddItem()
        {
            if (_dismantleButtonHoldToConfirm.Holding)
            {
                return;
            }
            
            // Increments only up to _available; the labels refresh even when the limit was already
            // reached.
            if (_transaction.Count < _available)
            {
                _transaction.Count++;
            }
            
            UpdateLabels();
        }
        
        public void SubtractItem()
        {
            if (_dismantleButtonHoldToConfirm.Holding)
            {
                return;
            }
            
            // Never drops below zero.
            if (_transaction.Count > 0)
            {
                _transaction.Count--;
            }

            UpdateLabels();
        }
        
        public void Close()
        {
            Dispose();
        }
        
        public void OnHold(PointerEventData.InputButton button)
        {
            
        }

        public event EventHandler<ItemData[]> OnInventoryModified;
        public event EventHandler<ItemData[]> OnInventoryItemsChanged;
    }
}
