/*
 * Keeps the player's list of loot sources in step with the GameSparks backend and the cloud-sync
 * cache, opens sources and reports what they drop. A fetch of source details rebuilds two lists,
 * one from the server and one with matching cached details. It then arms a timer for the moment
 * the next source turns free, or for the instance reset if that comes first. When the timer
 * completes, the details are fetched again, so the fetch and the timer keep each other going until
 * logout sets the timer's Terminate flag. Opening a source fires the tutorial hook, refreshes that
 * source's data, passes item rewards to the inventory and raises a loot event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Data;
using CaldaNex.Data.Cloudsync;
using CaldaNex.Data.Common;
using CaldaNex.Data.Equipment;
using CaldaNex.Data.FTUE;
using CaldaNex.Data.Player;
using CaldaNex.Data.Responses;
using CaldaNex.Data.Source;
using CaldaNex.Interfaces;
using GameSparks.Api.Responses;
using UnityEngine;
using Zenject;

namespace CaldaNex.Control
{
    public class SourceController : ISourceController, IGSInitialize, IInventoryModifier
    {
        /// <summary>
        /// Id of a client-side source that is added to the list while the tutorial is in progress,
        /// with one use and a 10-second timer.
        /// </summary>
        const int TUTORIAL_SOURCE_ID = 9999;

        /// <summary>
        /// PlayerPrefs key that marks the tutorial source as collected; skipping the tutorial opens
        /// that source only when this key is absent.
        /// </summary>
        const string TutorialSourceCollected = "TutorialSourceCollected";
        
        readonly SignalBus _signalBus;
        readonly ICharacterController _characterController;
        readonly ICloudSyncController _cloudSyncController;
        readonly GamesparksController _gamesparksController;
        
        readonly IFTUEController _ftueController;
        
        /// <summary>
        /// Drives the refetch cycle: its completion calls CheckPlayersFreeUnlocks, and SetTimer
        /// re-arms it after every fetch.
        /// </summary>
        FusionTimer _timer;

        /// <summary>
        /// After a full fetch this list lines up index by index with _playerSourceData, holding
        /// null where the cache has no entry for that source.
        /// </summary>
        readonly List<SourceDetails> _sourceDetails;
        readonly List<SourceData> _playerSourceData;

        public event EventHandler OnSourceDetailsChanged;
        public event EventHandler<SourceData> OnSourceDetailChanged;
        public event EventHandler<Reward[]> OnLootReceived; 

        /// <summary>
        /// Counts the entries that pass IsSourceAvailableFree, and is 0 while the list is empty.
        /// </summary>
        public int FreeAvailableSourcesCount
        {
            get
            {
                var count = 0;
                if (_playerSourceData != null)
                    foreach (var data in _playerSourceData)
                    {
                        if(IsSourceAvailableFree(data)) 
                            count++;
                    }

                return count;
            }
        }

        public SourceDetails[] SourceDetails => _sourceDetails.ToArray();

        public SourceData[] PlayerSourceData => _playerSourceData.ToArray();

        GSBalance _gsBalance => _characterController?.Balances;
        
        public long Credits => _gsBalance.Credits;

        public long Sparks => _gsBalance.Sparks;

        [Inject]
        public SourceController(SignalBus signalBus, GamesparksController gamesparksController, IInventoryController inventoryController, ICharacterController characterController, FusionTimer timer, IFTUEController ftueController, ICloudSyncController cloudSyncController)
        {
            _sourceDetails = new List<SourceDetails>();
            _playerSourceData = new List<SourceData>();
            _cloudSyncController = cloudSyncController;
            
            _ftueController = ftueController;
            _timer = timer;
            _characterController = characterController;
            _signalBus = signalBus;
            _gamesparksController = gamesparksController;
            inventoryController.Subscribe(this);

            _timer.OnTimerComplete += CheckPlayersFreeUnlocks;
            // A segment switch sets the timer to 1 second, so switching segment triggers a fresh
            // details fetch almost at once.
            _timer.UpdateFrequencyInSeconds = 1;
            
            _characterController.OnSegmentSwitched += AccountManagementOnOnSegmentSwitched;
            
            _signalBus.Subscribe<TutorialSkip>(OnTutorialSkipped);
            
            _signalBus.Subscribe<PlayerLoggedOutSignal>(OnUserLogoutSignalReceived);
            
            new GsTimer().ToString();
        }

        void OnTutorialSkipped()
        {
            if (PlayerPrefs.HasKey(TutorialSourceCollected)) return;
            // Opens the tutorial source with the timer currency and hides the reward popup; errors
            // from either callback are ignored.
            _gamesparksController.OpenSource(TUTORIAL_SOURCE_ID, Currencies.Timer.ToString().ToUpper(), 
                (result) =>
                {
                    OnSourceOpened(TUTORIAL_SOURCE_ID, result, error => { }, true);
                }, error => { }, false);
        }
        
        void OnCloudSyncSourceDetailsUpdated()
        {
            Debug.Log("Source: cloudsync details updated");
            // An entry with no match in the cache becomes null here and is skipped on later
            // updates.
            var cachedDetails = _cloudSyncController.QueryCacheWhere<SourceDetailsCache, SourceDetails>(x => x != null);

            for (var i = 0; i < _sourceDetails.Count; i++)
            {
                if (_sourceDetails[i] == null) continue;
                _sourceDetails[i] = cachedDetails.FirstOrDefault(x => x.SourceId == _sourceDetails[i].SourceId);
            }
            
            OnSourceDetailsChanged?.Invoke(this, EventArgs.Empty);
        }

        void AccountManagementOnOnSegmentSwitched(object sender, string e)
        {
            _timer.SetTimer(1f);
        }
        
        void OnUserLogoutSignalReceived(PlayerLoggedOutSignal signal)
        {
            _timer.Terminate = true;
        }

        public LootTables GetLootTableInfo(int table)
        {
            return _cloudSyncController.QueryCache<LootTablesCache, LootTables>(x => x.TableId == table);
        }

        public KeyValuePair<string, int> GetTickets(string tickets)
        {
            // Returns the balance for that key cast to int, or 0 when the player holds none.
            if (_gsBalance.ContainsKey(tickets))
            {
                var res = _gsBalance.First(x => x.Key == tickets);
                return new KeyValuePair<string, int>(tickets, (int) res.Value);
            }

            return new KeyValuePair<string, int>(tickets, 0);
        }

        public void Clear()
        {
            _sourceDetails.Clear();
            _playerSourceData.Clear();
            // Because IsInitialized depends on _sourceDetails having entries, clearing lets a
            // later Initialize fetch again.
            IsInitializing = false;
            OnSourceDetailsChanged?.Invoke(this, EventArgs.Empty);
        }

        void CheckPlayersFreeUnlocks(object sender, TimerCompleteArgs args)
        {
            GetSourceDetails();
        }

        public void GetSourceDetails()
        {
            // A failed fetch only clears IsInitializing; the timer is not re-armed in that case.
            _gamesparksController.GetSourceDetails(OnSourceDetailsReceived, error => { IsInitializing = false; });
        }

        SourceDetails GetSourceDatasSourceDetail(SourceData sourceData)
        {
            return _sourceDetails.FirstOrDefault(x => x.SourceId == sourceData.SourceId);
        }

        public void OpenSource(int sourceId, Currencies currency, Action<GSError> onError)
        {
            // The backend currency code is the upper-cased enum name; for tickets the source id is
            // appended, so ticket source 42 becomes TICKET42.
            var currencyCase = currency.ToString().ToUpper();
            if (currency == Currencies.Ticket)
                currencyCase += sourceId;
            
            _gamesparksController.OpenSource(sourceId, currencyCase, (result) =>
                {
                    OnSourceOpened(sourceId, result, onError);
                },
                error =>
                {
                    onError?.Invoke(error);
                },
                false
            );
        }

        public bool IsSourceAvailableFree(SourceData sourceData)
        {
            // A source is free only if it has a timer cost and uses left, or an unknown use count,
            // since a null RemainingUses reads as 0 here.
            if (sourceData == null ||
                sourceData.Costs == null ||
                !sourceData.Costs.Timer.HasValue ||
                sourceData.RemainingUses.GetValueOrDefault() == 0) return false;

            // Example: with Timer 10 the source turns free once the current time is past
            // LastClaimed plus 11 seconds.
            var nextFreeAvailableTime = DateTimeHelper.ToDateTime(sourceData.LastClaimed).AddSeconds(sourceData.Costs.Timer.Value+1); // lets add 1 second to avoid edge problems
            return DateTime.Compare(DateTime.Now, nextFreeAvailableTime) > 0;
        }

        public double GetSourceNextFreeAvailableInSeconds(SourceData sourceData)
        {
            // Returns -1 when uses are unlimited or the source is free now, the seconds until
            // instance reset when no uses remain or there is no timer, and otherwise the seconds
            // left.
            var timeToReset = _characterController.SecondsToInstanceReset;
            if (!sourceData.RemainingUses.HasValue)
            {
                timeToReset = -1;
            }
            else if(sourceData.RemainingUses.Value > 0)
            {
                if (sourceData.Costs?.Timer != null)
                {
                    var nextFreeAvailableTime = DateTimeHelper.ToDateTime(sourceData.LastClaimed)
                        .AddSeconds(sourceData.Costs.Timer
                            .Value + 1); // lets add 1 second to avoid edge problems

                    if (DateTime.Compare(DateTime.Now, nextFreeAvailableTime) > 0)
                    {
                        timeToReset = -1;
                    }
                    else
                    {
                        // Example: claimed 5 seconds ago with Timer 10, the free time is 6 seconds
                        // away and the cast to long drops the fraction.
                        timeToReset = (long) nextFreeAvailableTime.Subtract(DateTime.Now).TotalSeconds;
                    }
                }
            }

            return timeToReset;
        }

        public void RequestUpdatedDetails(int table)
        {
            // Fetches one table's details with no error callback; the reply merges into the
            // existing list rather than rebuilding it.
            _gamesparksController.GetSourceDetails(OnExplicitSourceDetailReceived, null, table);
        }

        private void OnSourceDetailsReceived(GetSourceDetailsResponse response)
        {
            var details = response.SourceData.ToList();

            if (_ftueController.TutorialIsInProgress)
            {
                SourceData tutorialSource = new SourceData();
                tutorialSource.SourceId = TUTORIAL_SOURCE_ID;
                tutorialSource.RemainingUses = 1;
                tutorialSource.Costs = new SourceCostData();
                tutorialSource.Costs.Timer = 10;
                tutorialSource.LastClaimed = 0;
                // Puts the tutorial source second, or first when the server sent nothing, as
                // Math.Min(1, 0) is 0.
                details.Insert(Math.Min(1, details.Count), tutorialSource);
            }
            
            _sourceDetails.Clear();
            _playerSourceData.Clear();
            
            // merge some
            var sourcesInDetail = _cloudSyncController.QueryCacheWhere<SourceDetailsCache, SourceDetails>(x => details.Any(y => y.SourceId == x.SourceId)).ToList();
            for (var i = 0; i < details.Count; i++)
            {
                _sourceDetails.Add(sourcesInDetail.FirstOrDefault(x => x.SourceId == details[i].SourceId));
            }
            
            _playerSourceData.AddRange(details);
            
            // Clearing the flag before SetTimer and the event lets listeners see the finished
            // state.
            IsInitializing = false;
            SetTimer();
            OnSourceDetailsChanged?.Invoke(this, EventArgs.Empty);
        }

        void OnExplicitSourceDetailReceived(GetSourceDetailsResponse response)
        {
            foreach (var data in response.SourceData)
            {
                // Each entry with the same id is replaced and announced, and ids not yet known are
                // appended; _sourceDetails is left as it is.
                if (_playerSourceData.Any(d => d.SourceId == data.SourceId))
                {
                    for (var i = 0; i < _playerSourceData.Count; i++)
                    {
                        if (_playerSourceData[i].SourceId == data.SourceId)
                        {
                            _playerSourceData[i] = data;
                            OnSourceDetailChanged?.Invoke(this, data);
                        }
                    }
                }
                else
                {
                    _playerSourceData.Add(data);
                    OnSourceDetailChanged?.Invoke(this, data);
                }
            }
            
            SetTimer();
        }

        void SetTimer()
        {
            // With no source data the timer is not armed, so the periodic refetch stops until
            // another fetch returns entries.
            if (_playerSourceData.Count > 0)
            {
                // Starts from the instance reset and lowers it to the shortest non-negative wait
                // among sources that are not free yet. Example: a reset in 3600 seconds and two
                // sources free in 120 and 45 seconds set the timer to 45.
                var timeToReset = _characterController.SecondsToInstanceReset;
                
                foreach (var data in _playerSourceData)
                {
                    if (!IsSourceAvailableFree(data))
                    {
                        long secondsToFree = (long)GetSourceNextFreeAvailableInSeconds(data);
                        if(secondsToFree >= 0 && timeToReset > secondsToFree) timeToReset = secondsToFree;
                    }
                }
                
                if (_timer != null)
                {
                    // Clears the Terminate flag that logout sets, so a fetch after logging back in
                    // restarts the cycle.
                    _timer.Terminate = false;
                    _timer.SetTimer(timeToReset);    
                }
            }
        }

        void OnSourceOpened(int sourceId, OpenSourceResponse response, Action<GSError> onError, bool ignoreRewardPopup = false)
        {
            _signalBus.Fire(new TutorialSignal(TutorialHooks.Source_Opened));
            
            // The tutorial source is not refreshed from the server, while any other source opened
            // outside the tutorial clears the collected marker and requests its own updated
            // details.
            if (sourceId == TUTORIAL_SOURCE_ID)
            {
                PlayerPrefs.SetString(TutorialSourceCollected, "true");
                PlayerPrefs.Save();
            }
            else if (!_ftueController.TutorialIsInProgress)
            {
                if (PlayerPrefs.HasKey(TutorialSourceCollected))
                {
                    PlayerPrefs.DeleteKey(TutorialSourceCollected);
                    PlayerPrefs.Save();
                }
                
                RequestUpdatedDetails(sourceId);
            }

            // Only ItemReward entries reach the inventory; other reward types travel only in the
            // loot event.
            var items = new List<ItemData>();
            if (response.Rewards != null && response.Rewards.Length > 0)
            {
                foreach (var reward in response.Rewards)
                {
                    if (reward is ItemReward itemReward)
                    {
                        items.Add(new ItemData()
                        {
                            Id = itemReward.Id,
                            Count = itemReward.Count,
                            Level = itemReward.Level,
                        });
                    }
                }
            }
            
            // Fires even when no items were dropped, passing an empty array.
            OnInventoryModified?.Invoke(this, items.ToArray());
            
            if (!ignoreRewardPopup)
            {
                OnLootReceived?.Invoke(this, response.Rewards);
            }
        }

        public void Add(int amount, Currencies currency)
        {
            // The amount is sent as an unsigned value, and the balance is re-read from the server
            // when the credit event replies.
            _gamesparksController.CreditCurrency(currency.ToString().ToUpper(), (uint)amount, OnCreditRecieved);
        }

        void OnCreditRecieved(LogEventResponse response)
        {
            _characterController.CheckBalance();
        }

        public event EventHandler<ItemData[]> OnInventoryModified;
        public event EventHandler<ItemData[]> OnInventoryItemsChanged;
        public int Priority => 0;
        /// <summary>
        /// True only after a fetch returned at least one source, so an empty response leaves the
        /// controller uninitialized.
        /// </summary>
        public bool IsInitialized => _sourceDetails != null && _sourceDetails.Count > 0;
        public bool IsInitializing { get; private set; }
        public bool IsBlocking => false;
        
        public void Initialize()
        {
            if(IsInitialized) return;
            if(IsInitializing) return;

            // IsInitializing is never reset here, so after the first call the plain Initialize
            // does nothing until the fetch answers or fails, or the lists are cleared.
            IsInitializing = true;

            _cloudSyncController.AddWatcher<SourceDetailsCache, SourceDetails>(OnCloudSyncSourceDetailsUpdated);
            GetSourceDetails();
        }

        public void Initialize(bool force)
        {
            // With force set, a fetch starts even while one is pending, and the cloud-sync watcher
            // is added again on each call that passes this check.
            if (IsInitializing && !force) return;
            IsInitializing = true;

            _cloudSyncController.AddWatcher<SourceDetailsCache, SourceDetails>(OnCloudSyncSourceDetailsUpdated);
            GetSourceDetails();
        }
    }
}
