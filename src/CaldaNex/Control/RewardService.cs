/*
 * Turns GameSparks responses into reward notifications. Delivered rewards, or currency changes
 * taken from the response's balance delta, are shown through a reward popup signal together with
 * an optional experience-change payload, and item rewards are raised as ItemData through
 * OnInventoryModified. The service also tracks how many drop-table uses remain. That count is
 * stored in PlayerPrefs with a default of 25, overwritten from server details, and reset to 25
 * when the character controller reports an instance reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Data.Characters;
using CaldaNex.Data.Common;
using CaldaNex.Data.Equipment;
using CaldaNex.Data.Responses;
using CaldaNex.Interfaces;
using UnityEngine;
using Zenject;

namespace CaldaNex.Control
{
    public sealed class RewardService : IInventoryModifier
    {
        public event EventHandler<ItemData[]> OnInventoryModified;
        public event EventHandler<ItemData[]> OnInventoryItemsChanged;

        /// <summary>
        /// Read from PlayerPrefs on every access and saved immediately on set, so the value
        /// persists across sessions; an unset key reads as 25.
        /// </summary>
        public int DropTableUsesLeft
        {
            get
            {
                Debug.Log("DropTableUsesLeft " + PlayerPrefs.GetInt(DropTableUsesLeftKey, DropTableUsesDefaultMax));
                return PlayerPrefs.GetInt(DropTableUsesLeftKey, DropTableUsesDefaultMax);
            }
            private set
            {
                PlayerPrefs.SetInt(DropTableUsesLeftKey, value);
                PlayerPrefs.Save();
            }
        }

        private const string DropTableUsesLeftKey = "dropTableUsesLeft";
        private const int DropTableUsesDefaultMax = 25;

        private readonly SignalBus _signalBus;
        private readonly IInventoryController _inventoryController;
        private readonly ICharacterController _characterController;

        [Inject]
        public RewardService(SignalBus signalBus, IInventoryController inventoryController, ICharacterController characterController)
        {
            _signalBus = signalBus;
            _inventoryController = inventoryController;
            _characterController = characterController;

            // Registers this service with the inventory controller through its IInventoryModifier
            // interface.
            _inventoryController.Subscribe(this);

            _characterController.OnInstanceReset += CharacterController_OnInstanceReset;
        }

        public void ProcessRewards(GSResponse response)
        {
            // Without delivered rewards, currency changes come from DeltaBalance. When LevelData
            // is present, no reward list is passed, so only the XP payload can produce a popup.
            if (response.RewardsDelivered == null || response.RewardsDelivered.Length == 0)
            {
                ProcessRewardsInternal(response.LevelData != null ? null : ExtractFromBalance(response.DeltaBalance),
                    GetXpChangePayload(response));
                return;
            }
            
            ProcessRewards(response.RewardsDelivered?.ToList(), response);
        }

        public void ProcessDropTableDetails(GSResponse response)
        {
            if (response.DropTableDetails == null) return;

            DropTableUsesLeft = response.DropTableDetails.UsesLeft;
        }

        public void ProcessRewards(List<Reward> rewards, GSResponse response = null)
        {
            ProcessRewardsInternal(rewards, response != null ? GetXpChangePayload(response) : null);
        }

        private CharacterXpChangePayload GetXpChangePayload(GSResponse response)
        {
            // With DeltaBalance.Experience 50, current Xp 100 and BalanceAfter.Experience 150, the
            // payload is (50, 100, 150, old max, new max). The new max equals the old max unless
            // LevelData supplies the next level's requirement. A zero delta or a missing balance
            // yields null.
            if (response.DeltaBalance == null || response.BalanceAfter == null) return null;

            var deltaExperience = (int)response.DeltaBalance.Experience;
            if (deltaExperience == 0) return null;

            var oldExperience = (int)_characterController.Xp;
            var newExperience = (int)response.BalanceAfter.Experience;

            var oldMaxExperience = (int)_characterController.NextLevelRequiredXp;
            var newMaxExperience = response.LevelData == null ? (int) _characterController.NextLevelRequiredXp : (int)response.LevelData.NextLevelRequiredXP;

            return new CharacterXpChangePayload(deltaExperience, oldExperience, newExperience, oldMaxExperience, newMaxExperience);
        }

        private void ProcessRewardsInternal(List<Reward> rewards, CharacterXpChangePayload xpChangePayload = null)
        {
            var balanceChanges = new GSBalance();
            var itemsReceived = new List<ItemData>();

            if (rewards != null)
            {
                foreach (var r in rewards)
                {
                    if (r == null) continue;

                    if (r is CurrencyReward currency)
                    {
                        if (currency.CurrencyType.Equals("credits",
                            StringComparison.OrdinalIgnoreCase))
                        {
                            balanceChanges.Credits = currency.Amount;
                        }
                        else if (currency.CurrencyType.Equals("sparks", StringComparison.OrdinalIgnoreCase))
                        {
                            balanceChanges.Sparks = currency.Amount;
                        }
                        else if (currency.CurrencyType.Equals("xp", StringComparison.OrdinalIgnoreCase))
                        {
                            balanceChanges.Experience = currency.Amount;
                        }
                    }
                    else if (r is ItemReward itemReward)
                    {
                        // Only id, count and level are carried into the ItemData sent with the
                        // inventory event.
                        var itemData = new ItemData
                        {
                            Id = itemReward.Id,
                            Count = itemReward.Count,
                            Level = itemReward.Level,
                        };

                        itemsReceived.Add(itemData);
                    }
                }
            }

            // Nothing is announced when there are no rewards and no XP change, but an empty reward
            // list with an XP payload still fires the popup.
            if ((rewards == null || rewards.Count == 0) && xpChangePayload == null)
            {
                return;
            }

            _signalBus.Fire(new RewardPopup.Signal(rewards, xpChangePayload));

            // Raised after the popup signal, with an empty array when the rewards held only
            // currency.
            OnInventoryModified?.Invoke(this, itemsReceived.ToArray());
        }

        private void CharacterController_OnInstanceReset(object sender, EventArgs e)
        {
            DropTableUsesLeft = DropTableUsesDefaultMax;
        }

        private static List<Reward> ExtractFromBalance(GSBalance balance)
        {
            var rewards = new List<Reward>();
            // A null balance gives an empty list rather than null.
            if (balance == null) return rewards;

            // Each balance entry becomes one CurrencyReward, with the value cast to int; a key
            // "credits" with value 200 becomes a credits reward of 200.
            foreach (var item in balance)
            {
                var currencyReward = new CurrencyReward()
                {
                    CurrencyType = item.Key,
                    Amount = (int)item.Value
                };

                rewards.Add(currencyReward);
            }

            return rewards;
        }
    }
}
