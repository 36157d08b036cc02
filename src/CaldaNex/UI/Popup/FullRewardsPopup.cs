/*
 * Shows every reward of a quest in one container: currency rewards become icon-and-amount entries,
 * and item rewards become pooled item cards. Signal holds the quest's rewards as a list, and
 * Construct builds the popup from it at injection through Populate. Dispose returns the cards to
 * the pool, destroys the currency entries and informs the Manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Data.Common;
using CaldaNex.Data.FTUE;
using CaldaNex.Data.Missions;
using CaldaNex.Interfaces;
using CaldaNex.View.Formation;
using UnityEngine;
using Zenject;

namespace CaldaNex.UI.Popup
{
    public class FullRewardsPopup : BasePopup
    {
        public RectTransform Container;

        /// <summary>
        /// Rewards is a new list built from the quest's rewards when the signal is created.
        /// </summary>
        public class Signal
        {

            public List<Reward> Rewards { get;  }
            
            public Signal(QuestData quest)
            {
                Rewards = quest.Rewards.ToList();
            }
        }

        public class Factory : PlaceholderFactory<Signal, FullRewardsPopup>
        {
        }
        
        public class Manager : PopupManager<Signal, FullRewardsPopup, Factory>
        {
            [Inject]
            public Manager(SignalBus signalBus, Factory factory, Transform parent) : base(signalBus, factory, parent)
            {
            }
        }

        private ItemCard.Pool _itemCardPool;
        private Manager _manager;
        private SalaryReward.Factory _currencyFactory;
        private IAssetController _assetController;
        /// <summary>
        /// Item cards are kept so that Dispose can return them to the pool; currency entries in the
        /// next list are destroyed instead.
        /// </summary>
        private List<ItemCard> _rewardItemCards;
        private List<GameObject> _rewardCurrencyGameObjects;
        
        [Inject]
        public void Construct(Manager manager, Signal signal, ItemCard.Pool itemCardPool, SalaryReward.Factory currencyFactory, IAssetController assetController)
        {
            _manager = manager;
            _itemCardPool = itemCardPool;
            _currencyFactory = currencyFactory;
            _assetController = assetController;
            _rewardItemCards = new List<ItemCard>();
            _rewardCurrencyGameObjects = new List<GameObject>();

            Populate(signal);
        }

        public override void Dispose()
        {
            foreach (var itemCard in _rewardItemCards)
            {
                _itemCardPool.Despawn(itemCard);
            }
            _rewardCurrencyGameObjects?.ForEach(x => Destroy(x.gameObject));
            _rewardCurrencyGameObjects = new List<GameObject>();
            
            _manager.HandleDispose();
            Destroy(gameObject);
        }
        
        /// <summary>
        /// Rewards that are neither currency nor item rewards produce nothing.
        /// </summary>
        private void Populate(Signal signal)
        {
            _rewardItemCards = new List<ItemCard>();
            foreach (var reward in signal.Rewards)
            {
                if (reward is CurrencyReward)
                {
                    var r = reward as CurrencyReward;
                    // Ticket currencies carry their tier as trailing digits of the name, so
                    // "ticket3" gives tier 3 for the icon. A name with no trailing digits fails
                    // the parse and uses tier 0.
                    if (r.CurrencyType.StartsWith("ticket", StringComparison.OrdinalIgnoreCase))
                    {
                        if (!int.TryParse(System.Text.RegularExpressions.Regex.Match(r.CurrencyType, @"\d+$").Value, out var t))
                        {
                            t = 0;
                        }
                        
                        var ticketEntry = _currencyFactory.Create(_assetController.GetCurrencyIcon(Currencies.Ticket, t), r.Amount, null, Container);
                        _rewardCurrencyGameObjects.Add(ticketEntry.gameObject);
                        continue;
                    }
                    
                    // A currency name that matches no Currencies value is skipped rather than
                    // raising an error; the parse ignores case.
                    if (!Enum.TryParse<Currencies>(r.CurrencyType.ToUpperInvariant(), true, out var currency))
                    {
                        continue;
                    }
                    
                    var currencyEntry = _currencyFactory.Create(_assetController.GetCurrencyIcon(currency, 0), r.Amount, null, Container);
                    _rewardCurrencyGameObjects.Add(currencyEntry.gameObject);
                }

                if (reward is ItemReward)
                {
                    var r = reward as ItemReward;
                    // Only id, count and level are carried over from the reward into the card's
                    // data.
                    var data = new Data.Equipment.ItemData
                    {
                        Id = r.Id,
                        Count = r.Count,
                        Level = r.Level
                    };
                    var itemCard = _itemCardPool.Spawn(new ItemCard.CreationParams(data, Container, true, ItemCard.CreationParams.ContextType.RewardPanel));
                    _rewardItemCards.Add(itemCard);
                }
            }
        }
    }
}
