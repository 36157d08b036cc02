/*
 * Shows collected rewards in a popup, one popup at a time. Signal gathers rewards from item data,
 * currency balances or a salary clip reward into one list. Manager listens on the signal bus,
 * queues incoming signals and opens the next popup when the current one disposes; it holds a
 * leveling message until no popup is open. The popup sorts its entries into one or two rows and
 * plays their appear animations, then the XP bar. OK plays the disappear animations and then
 * Dispose, which runs the close callback, notifies the manager, fires a tutorial signal and
 * destroys the popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Data.Characters;
using CaldaNex.Data.Common;
using CaldaNex.Data.Equipment;
using CaldaNex.Data.Signals;
using CaldaNex.UI.Animation;
using CaldaNex.UI.Popup;
using CaldaNex.View;
using CaldaNex.View.Rewards;
using UnityEngine;
using Sirenix.OdinInspector;
using Zenject;

public class RewardPopup : CaldaNex.UI.Popup.BasePopup
{
    public class Factory : PlaceholderFactory<Signal, RewardPopup>
    {
    }

    /// <summary>
    /// Every constructor builds a fresh Rewards list except the List&lt;Reward&gt; one, which
    /// stores the caller's list as given, null included; Show checks for null.
    /// </summary>
    public class Signal
    {
        public List<Reward> Rewards { get; }
        public CharacterXpChangePayload XpChangePayload { get; }
        public Action CloseCallback;

        public Signal(ItemData[] itemsData,
                      GSBalance balance,
                      CharacterXpChangePayload xpChangePayload = null,
                      Action closeCallback = null)
        {
            XpChangePayload = xpChangePayload;
            CloseCallback = closeCallback;

            Rewards = new List<Reward>();

            if (itemsData != null)
            {
                foreach (ItemData item in itemsData)
                {
                    // A null Id, Count or Level becomes the default value of its type.
                    ItemReward itemReward = new ItemReward()
                    {
                        Id = item.Id ?? default,
                        Count = item.Count ?? default,
                        Level = item.Level ?? default,
                    };

                    Rewards.Add(itemReward);
                }
            }

            if (balance != null)
            {
                foreach (KeyValuePair<string, long> item in balance)
                {
                    CurrencyReward currencyReward = new CurrencyReward()
                    {
                        CurrencyType = item.Key,
                        Amount = (int) item.Value,
                    };

                    Rewards.Add(currencyReward);
                }
            }
        }

        public Signal(List<Reward> rewards,
                      CharacterXpChangePayload xpChangePayload = null,
                      Action closeCallback = null)
        {
            Rewards = rewards;
            XpChangePayload = xpChangePayload;
            CloseCallback = closeCallback;
        }

        /// <summary>
        /// XpChangePayload stays null here, so the popup hides its XP bar.
        /// </summary>
        public Signal(CaldaNex.Data.Salary.Clip.Reward reward,
                      Action closeCallback = null)
        {
            CloseCallback = closeCallback;

            Rewards = new List<Reward>();

            if (reward.ItemsData != null)
            {
                foreach (var item in reward.ItemsData)
                {
                    ItemReward itemReward = new ItemReward()
                    {
                        Id = item.Id ?? default,
                        Count = item.Count ?? default,
                        Level = item.Level ?? default,
                    };

                    Rewards.Add(itemReward);
                }
            }

            if (reward.Balances != null)
            {
                foreach (KeyValuePair<string, long> item in reward.Balances)
                {
                    CurrencyReward currencyReward = new CurrencyReward()
                    {
                        CurrencyType = item.Key,
                        Amount = (int) item.Value,
                    };

                    Rewards.Add(currencyReward);
                }
            }
        }

        /// <summary>
        /// Every balance change becomes a currency reward, and XP is left null.
        /// </summary>
        public Signal(GSBalance delta, Action closeCallback = null)
        {
            CloseCallback = closeCallback;

            Rewards = new List<Reward>();

            if (delta != null)
            {
                foreach (KeyValuePair<string, long> change in delta)
                {
                    CurrencyReward currencyReward = new CurrencyReward()
                    {
                        CurrencyType = change.Key,
                        Amount = (int) change.Value,
                    };

                    Rewards.Add(currencyReward);
                }
            }
        }
    }

    public class Manager
    {
        readonly SignalBus _signalBus;
        readonly Factory _factory;
        readonly Queue<Signal> _signalQueue;

        readonly Transform _parent;

        /// <summary>
        /// Holds the open popup. Unity's overloaded null check makes it compare equal to null once
        /// the popup is destroyed.
        /// </summary>
        RewardPopup _object;

        /// <summary>
        /// Only the latest leveling payload is kept; a second one arriving while a popup is open
        /// replaces the first.
        /// </summary>
        CharacterLevelingMessagePayload _temporaryLevelingMessagePayload = null;

        [Inject]
        public Manager(SignalBus signalBus, Factory factory, Transform parent)
        {
            _signalBus = signalBus;
            _factory = factory;
            _parent = parent;
            _signalQueue = new Queue<Signal>();

            _signalBus.Subscribe<Signal>(OnSignalReceived);
            _signalBus.Subscribe<ViewChangedSignal>(OnViewChangedSignalReceived);
            _signalBus.Subscribe<CharacterLevelingMessagePayload>(OnCharacterLeveledMessagePayloadReceived);
        }

        /// <summary>
        /// Called from RewardPopup.Dispose and whenever no popup is open. The pending leveling
        /// popup is fired even when a queued reward popup was just opened.
        /// </summary>
        public void HandleDispose()
        {
            if (_signalQueue.Count > 0)
                Create(_signalQueue.Dequeue());

            TryConsumeTemporaryLevelingMessage();
        }

        void Create(Signal signal)
        {
            _object = _factory.Create(signal);
            // Passing false keeps the prefab's local layout values instead of preserving its world
            // position.
            _object.transform.SetParent(_parent, false);
        }

        void OnSignalReceived(Signal signal)
        {
            // The signal is enqueued first, so when no popup is open HandleDispose dequeues this
            // same signal; otherwise it waits until the open popup disposes.
            _signalQueue.Enqueue(signal);

            if (_object != null)
                return;

            HandleDispose();
        }

        void OnViewChangedSignalReceived(ViewChangedSignal signal)
        {
            // Changing views closes the open popup through Dispose, which in turn opens the next
            // queued signal.
            if (_object != null)
                _object.Dispose();
        }

        void OnCharacterLeveledMessagePayloadReceived(CharacterLevelingMessagePayload payload)
        {
            _temporaryLevelingMessagePayload = payload;

            if (_object == null)
            {
                TryConsumeTemporaryLevelingMessage();
            }
        }

        void TryConsumeTemporaryLevelingMessage()
        {

            if (_temporaryLevelingMessagePayload != null)
            {
                _signalBus.Fire(new LevelingPopup.Signal(_temporaryLevelingMessagePayload));
                _temporaryLevelingMessagePayload = null;
            }
        }
    }

    [SerializeField]
    [TabGroup("General")]
    GameObject _okButton;

    [SerializeField]
    [TabGroup("General")]
    RectTransform _equipmentButton;

    /// <summary>
    /// The maximum number of entries in one row before rewards are split across the top and bottom
    /// rows.
    /// </summary>
    [SerializeField]
    [TabGroup("Parameters")]
    int _rowElementLimit = 4;

    [SerializeField]
    [TabGroup("Rows")]
    RectTransform _topRow;

    [SerializeField]
    [TabGroup("Rows")]
    RectTransform _middleRow;

    [SerializeField]
    [TabGroup("Rows")]
    RectTransform _bottomRow;

    [SerializeField]
    [TabGroup("XP")]
    RewardXPBar _rewardXpBar;

    [SerializeField]
    [TabGroup("Animation")]
    UIAnimationSequencer _uiAnimationSequencer;

    /// <summary>
    /// The speed applied to every animation when the background is clicked.
    /// </summary>
    [SerializeField]
    [TabGroup("Animation")]
    float _animationFastForwardSpeed;

    SignalBus _signalBus;
    RewardEntry.Factory _rewardEntryFactory;
    Manager _manager;
    Signal _signal;

    Action _closeCallback;

    List<RewardEntry> _rewardEntries;
    /// <summary>
    /// Set in Show and cleared in Dispose, so the tutorial signal fires once per popup.
    /// </summary>
    bool _hasReward;

    [Inject]
    public void Construct(SignalBus signalBus,
                          RewardEntry.Factory rewardEntryFactory,
                          Manager manager,
                          Signal signal)
    {
        _rewardEntryFactory = rewardEntryFactory;
        _signalBus = signalBus;
        _manager = manager;
        _closeCallback = signal.CloseCallback;
        _rewardEntries = new List<RewardEntry>();
        _signal = signal;
    }

    void Start()
    {
        Show(_signal);
    }

    public void Dispose()
    {
        // Order matters here: the callback and XP bar run first, then the manager may open the
        // next popup, and the animation sequence is stopped before the object is destroyed.
        _closeCallback?.Invoke();
        _rewardXpBar.Dispose();
        _manager.HandleDispose();
        ClearAnimationSequence();

        if (_hasReward)
        {
            _hasReward = false;
            _signalBus.Fire(new CaldaNex.Data.FTUE.TutorialSignal(CaldaNex.Data.FTUE.TutorialHooks.Reward_Collected));
        }


        Destroy(gameObject);
    }

    public void OnBackgroundClicked()
    {
        _uiAnimationSequencer.SetAllSpeed(_animationFastForwardSpeed);
    }

    public void OnOkButtonClicked()
    {
        BuildDisappearAnimationSequencer();
        _uiAnimationSequencer.Play(Dispose);
    }

    void Show(Signal signal)
    {
        _hasReward = true;
        if (signal.Rewards != null)
            CreateRewards(signal.Rewards);

        // Being first among its siblings draws this popup behind them.
        GetComponent<RectTransform>().SetAsFirstSibling();

        InitializeXpBar(signal);

        BuildAppearAnimationSequencer();
        _uiAnimationSequencer.SetAllToInitialState();
        StartCoroutine(DelayedAppearAnimationPlay());
    }

    IEnumerator DelayedAppearAnimationPlay()
    {
        yield return null; //Wait for one frame, so that animators can initialize
        // The XP bar animation starts only after every entry's appear animation has finished.
        _uiAnimationSequencer.Play(() => { _rewardXpBar.StartAnimationSequence(); });
    }

    void CreateRewards(List<Reward> rewards)
    {
        // Works on a copy so the signal's list is left untouched; XP currency is dropped because
        // the XP bar shows it.
        List<Reward> allRewards = rewards.ToList();
        allRewards.RemoveAll(x => x is CurrencyReward currencyReward && currencyReward.CurrencyType == "xp");
        // Sorting descending and then reversing gives ascending rarity, with null rolls counted as
        // 0 and placed first: rolls 3, null, 1 become 3, 1, null, then null, 1, 3.
        allRewards = allRewards.OrderByDescending(x => x.RarityRoll ?? default).ToList();
        allRewards.Reverse();

        for (int i = 0; i < allRewards.Count; i++)
        {
            Reward reward = allRewards[i];
            RewardEntry.Data data = new RewardEntry.Data(DetermineRow(i, allRewards), reward);
            RewardEntry rewardEntry = _rewardEntryFactory.Create(data);
            _rewardEntries.Add(rewardEntry);
        }
    }

    /// <summary>
    /// With a limit of 4, up to four rewards all go in the middle row. Six rewards put indices 0 to
    /// 3 on top and 4 and 5 on the bottom, and every index from 4 up lands in the bottom row.
    /// </summary>
    RectTransform DetermineRow(int index, List<Reward> rewards)
    {
        RectTransform row = _middleRow;

        if (rewards.Count > _rowElementLimit)
        {
            row = index / _rowElementLimit == 0 ? _topRow : _bottomRow;
        }

        return row;
    }

    void BuildAppearAnimationSequencer()
    {
        // The group list is replaced rather than appended to, so the sequence holds only the
        // current entries' appear groups.
        _uiAnimationSequencer.UIAnimationGroups = new List<UIAnimationGroup>();

        foreach (RewardEntry rewardEntry in _rewardEntries)
        {
            _uiAnimationSequencer.UIAnimationGroups.Add(rewardEntry.AppearAnimationGroup);
        }
    }

    void BuildDisappearAnimationSequencer()
    {
        // Swaps in the disappear groups, dropping the appear groups that played earlier.
        _uiAnimationSequencer.UIAnimationGroups = new List<UIAnimationGroup>();

        foreach (RewardEntry rewardEntry in _rewardEntries)
        {
            _uiAnimationSequencer.UIAnimationGroups.Add(rewardEntry.DisappearAnimationGroup);
        }
    }

    void ClearAnimationSequence()
    {
        // Stopping and jumping to the final state keeps entries from being left mid-animation when
        // the popup closes.
        _uiAnimationSequencer.Stop();
        _uiAnimationSequencer.SetAllToFinalState();
        _uiAnimationSequencer.UIAnimationGroups = new List<UIAnimationGroup>();
    }

    void InitializeXpBar(Signal signal)
    {
        // Signals built from balances or clip rewards carry no XP payload, so the bar is hidden.
        if (signal.XpChangePayload == null)
        {
            _rewardXpBar.Hide();
            return;
        }

        _rewardXpBar.Initialize(signal.XpChangePayload.AddedXpValue,
                                signal.XpChangePayload.OldXpValue,
                                signal.XpChangePayload.NewXpValue,
                                signal.XpChangePayload.OldNextLevelXpValue,
                                signal.XpChangePayload.NewNextLevelXpValue);
    }
}
