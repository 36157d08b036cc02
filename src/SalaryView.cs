/*
 * Salary screen view that shows the salary rank table, the player's clip segments and the
 * accumulated rewards, and lets the player claim them. Construct stores the injected services,
 * asks for a balance check and fills the player position label. OnLoad attaches the controller,
 * timer, signal and battle-message handlers and then requests the reward table. When the table
 * arrives, the ranks are rebuilt and scrolled into view, and after half a second the player's
 * salary details are requested. Their arrival rebuilds the clip and reward bars, pushes freeze
 * data to every rank and marks loading complete. OnDispose detaches the same handlers.
 */
using CaldaNex;
using CaldaNex.Data;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using CaldaNex.Data.Battle;
using CaldaNex.Data.Common;
using CaldaNex.Data.Equipment;
using CaldaNex.UI;
using CaldaNex.UI.Button;
using CaldaNex.Data.Salary;
using CaldaNex.Data.Responses;
using CaldaNex.Interfaces;
using CaldaNex.View;
using CaldaNex.View.Arena;
using CaldaNex.View.Salary;
using GameSparks.Api.Messages;
using I2.Loc;
using MovementEffects;
using Newtonsoft.Json;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;
using SignalBus = Zenject.SignalBus;

public class SalaryView : BaseView
{
    [SerializeField] private TextMeshProTimer _rewardTimerLabel;
    [SerializeField] private TextMeshProTimer _dailyRewardTimerLabel;
    [SerializeField] private RectTransform _freezePanel;
    [SerializeField] private Button _collectButton;

    [SerializeField, TabGroup("Content")] private RectTransform _contentRewards;
    [SerializeField, TabGroup("Content")] private RectTransform _contentRanks;
    [SerializeField, TabGroup("Content")] private RectTransform _contentClips;
    [SerializeField, TabGroup("Content")] private RectTransform _contentRewardsCollected;
    [SerializeField, TabGroup("Content")] private RectTransform _contentRewardsPanel;
    [SerializeField, TabGroup("Content")] private ArenaPositionLabel _playerPositionLabel;
    [SerializeField, TabGroup("Focus")] private ContainerScreenAligner _containerScreenAligner;

    /// <summary>
    /// One entry per child created under _contentRanks; it is rebuilt with them so focusing and
    /// freeze updates reach the current rank objects.
    /// </summary>
    private readonly List<SalaryRank> _ranksOfSalaryRewards = new List<SalaryRank>();
    
    private SalaryReward.Factory _rewardFactory;
    private SalaryRank.Factory _rankFactory;
    private SalarySegment.Factory _segmentFactory;
    private FreezeSalaryPopup.Factory _freezeSalaryPopupFactory;

    private ISalaryController _salaryController;
    private IGameItemController _gameItemController;
    private ICoroutineController _coroutineController;
    private IAssetController _assetController;
    private ICharacterController _characterController;
    
    
    /// <summary>
    /// Set when WaitForRewards starts a request and cleared only when a details reply arrives, so
    /// further triggers before the reply are dropped.
    /// </summary>
    private bool _isCurrentlyGettingDetails;
    private bool _shouldGetDetails = true;
    private SignalBus _signalBus;
    /// <summary>
    /// Last table received; stays null until the first table event, and character changes are
    /// ignored until then.
    /// </summary>
    private SalaryDetails _reward;

    [Inject]
    public void Construct(ISalaryController salaryController, IGameItemController gameItemController,
        SalaryReward.Factory rewardFactory, SalaryRank.Factory rankFactory, SalarySegment.Factory segmentFactory,
        FreezeSalaryPopup.Factory freezeSalaryPopupFactory, ICharacterController characterController, ICoroutineController coroutineController,
        IAssetController assetController, SignalBus signalBus
    )
    {
        _signalBus = signalBus;
        _assetController = assetController;
        _coroutineController = coroutineController;
        _gameItemController = gameItemController;
        _characterController = characterController;
        _segmentFactory = segmentFactory;
        _freezeSalaryPopupFactory = freezeSalaryPopupFactory;
        _rankFactory = rankFactory;
        _rewardFactory = rewardFactory;
        _salaryController = salaryController;
        // The balance check is requested at injection time, before OnLoad asks for the table.
        _salaryController.CheckBalance();
        
        _playerPositionLabel.SetData(characterController);
    }

    protected override void OnLoad(params object[] parameters)
    {
        // Both timers share one handler, so either one completing triggers a details refresh.
        _rewardTimerLabel.OnTimerComplete += RewardTimerLabel_OnTimerComplete;
        _dailyRewardTimerLabel.OnTimerComplete += RewardTimerLabel_OnTimerComplete;
        
        // The table event delivers a SalaryDetails, handled by the method that rebuilds the ranks.
        _salaryController.OnSalaryRewardTableReceived += SalaryController_OnSalaryDetailsReceived;
        _salaryController.OnSalaryDetailsReceived += SalaryController_OnSalaryRewardsDetailsReceived;
        _salaryController.OnClaimSalaryReceived += SalaryController_OnRewardsDeliveryReceived;
        _characterController.OnCharacterChanged += CharacterController_OnCharacterChanged;
        _signalBus.Subscribe<OpenSalaryFreezePopupSignal>(OnOpenSalaryFreezePopupSignalReceived);
        _signalBus.Subscribe<CloseSalaryFreezePopupSignal>(OnCloseSalaryFreezePopupSinalReceived);

        ScriptMessage_PLAYER_ATTACKED.Listener += OnPlayerAttacked;
        
        // The request is made last so the response handler is already attached.
        _salaryController.GetSalaryRewardTable();
    }

    protected override void OnDispose()
    {
        _rewardTimerLabel.OnTimerComplete -= RewardTimerLabel_OnTimerComplete;
        _dailyRewardTimerLabel.OnTimerComplete -= RewardTimerLabel_OnTimerComplete;
        
        _salaryController.OnSalaryRewardTableReceived -= SalaryController_OnSalaryDetailsReceived;
        _salaryController.OnSalaryDetailsReceived -= SalaryController_OnSalaryRewardsDetailsReceived;
        _salaryController.OnClaimSalaryReceived -= SalaryController_OnRewardsDeliveryReceived;
        _characterController.OnCharacterChanged -= CharacterController_OnCharacterChanged;
        
        this._signalBus.Unsubscribe<OpenSalaryFreezePopupSignal>( OnOpenSalaryFreezePopupSignalReceived );
        this._signalBus.Unsubscribe<CloseSalaryFreezePopupSignal>( OnCloseSalaryFreezePopupSinalReceived );

        ScriptMessage_PLAYER_ATTACKED.Listener -= OnPlayerAttacked;

        // The aligner is disposed along with the view.
        _containerScreenAligner.Dispose();
    }

    public void Claim()
    {
        // The same rule as the collect button's interactable state, so a claim is sent only when
        // the button would allow it.
        if (!IsClaimable())
            return;
        
        _salaryController.ClaimSalary();
    }

    public void ShowFreezePanel() => _freezePanel?.gameObject.SetActive(true);
    public void HideFreezePanel() => _freezePanel?.gameObject.SetActive(false);

    /// <summary>
    /// Needs both the table and the player's details from the controller; if either is missing, the
    /// bar is left as it was.
    /// </summary>
    private void PopulateSalaryBar()
    {
        var rewardsDetails = _salaryController.RewardsDetails;
        var reward = _salaryController.SalaryDetails;
        
        if (reward == null || rewardsDetails == null)
            return;

        var time = string.Empty;
        var timeUnit = ScriptLocalization.Interface_Salary.hours_short;
        // clipDuration is in seconds: up to 60 is shown in seconds, up to 3600 in minutes, and
        // above that in hours. For example, 1800 gives 30 with the minutes unit, and 7200 gives 2
        // with the hours unit.
        if (reward.clipDuration <= 60)
        {
            timeUnit = ScriptLocalization.Interface_Salary.seconds_short;
            time = ScriptLocalization.Interface_Salary.clipDuration.BindLocalizedValues("AMOUNT", reward.clipDuration.ToString());
        }
        else if (reward.clipDuration <= 3600)
        {
            timeUnit = ScriptLocalization.Interface_Salary.minutes_short;
            time = ScriptLocalization.Interface_Salary.clipDuration.BindLocalizedValues("AMOUNT", (reward.clipDuration/60).ToString());
        }
        else
        {
            time = ScriptLocalization.Interface_Salary.clipDuration.BindLocalizedValues("AMOUNT", (reward.clipDuration/3600).ToString());
        }
        
        // The AMOUNT placeholder is filled first and TIME_UNIT second on the same string.
        time = time.BindLocalizedValues("TIME_UNIT",timeUnit);
        

        _contentClips.DestroyChildren();

        // One segment per clip in the table. With 5 clips and ClipsUnlockedByPlayer 3, segments 0
        // to 2 are Owned and 3 to 4 are Locked.
        for (var i = 0; i < reward.clips.Length; i++)
        {
            if (i < rewardsDetails.ClipsUnlockedByPlayer)
            {
                var segment = _segmentFactory.Create(SalarySegment.SegmentState.Owned, _contentClips);
                segment.Time = time;

                // The player's Clips array can be shorter than the unlocked count; owned segments
                // beyond it get a null timer.
                if (rewardsDetails.Clips != null && i < rewardsDetails.Clips.Length)
                {
                    segment.SetTimer(rewardsDetails.Clips[i]);

                    if (rewardsDetails.Clips[i].percentFilled < 100f)
                    {
                        // Runs for every owned clip that is not full, so the reward timer ends up
                        // with the timeToFill of the last such clip.
                        _rewardTimerLabel.SetTimer(rewardsDetails.Clips[i].timeToFill);
                    }
                }
                else
                {
                    segment.SetTimer(null);
                }
            }
            else
            {
                var segment = _segmentFactory.Create(SalarySegment.SegmentState.Locked, _contentClips);
                segment.Time = time;
            }
        }
    }

    private void PopulateRewardsBar()
    {
        var rewardsDetails = _salaryController.RewardsDetails;

        // Children are cleared before the null check, so stale rewards disappear even when there
        // are no totals.
        _contentRewards.DestroyChildren();
        
        if (rewardsDetails == null || rewardsDetails.TotalRewards == null)
            return;

        AddRewardsToRewardBar(rewardsDetails.TotalRewards, _contentRewards);
    }

    private void AddRewardsToRewardBar(Clip.Reward rewards, RectTransform parent)
    {
        // Credits and Sparks entries are always added, even at zero; item entries with no Count
        // are shown as 1.
        _rewardFactory.Create(_assetController.GetCurrencyIcon(Currencies.Credits), rewards.Balances.Credits, null, parent);
        _rewardFactory.Create(_assetController.GetCurrencyIcon(Currencies.Sparks), rewards.Balances.Sparks, null, parent);
        foreach (var itemRewardData in rewards.ItemsData)
        {
            _rewardFactory.Create(
                _assetController.GetItemIcon(itemRewardData.Id), 
                itemRewardData.Count ?? 1, 
                null, parent);
        }
    }

    /// <summary>
    /// Claimable when any of the player's clips is at least 100% filled, or when any balance in
    /// TotalRewards is non-zero. Item rewards alone do not make it claimable, and missing details
    /// give false.
    /// </summary>
    private bool IsClaimable()
    {
        if (_salaryController?.RewardsDetails == null)
        {
            return false;
        }

        if (_salaryController.RewardsDetails.Clips != null && _salaryController.RewardsDetails.Clips.Any(x => x.percentFilled >= 100))
        {
            return true;
        }

        if (_salaryController.RewardsDetails.TotalRewards == null)
        {
            return false;
        }
        
        if (_salaryController.RewardsDetails.TotalRewards.Balances.Values.Any(x=> x!= 0))
        {
            return true;
        }

        return false;
    }

    private void SetCollectButtonState()
    {
        // Interactability goes through ButtonMeta; a button without it keeps its current state.
        if (_collectButton.GetComponent<ButtonMeta>() != null)
        {
            _collectButton.GetComponent<ButtonMeta>().IsInteractable = this.IsClaimable();
        }
    }

    private void SalaryController_OnSalaryDetailsReceived(object sender, SalaryDetails reward)
    {
        _reward = reward;
        
        PopulateContentRanks();  
        SetCollectButtonState();
        DetectAndFocusToSalaryEntry();

        // After the table arrives, the player's details are fetched through the guarded delayed
        // coroutine.
        _coroutineController.RunCoroutine(WaitForRewards());
    }

    private void CharacterController_OnCharacterChanged(object sender, System.EventArgs e)
    {
        if (_reward == null)
        {
            return;
        }
        
        this.PopulateContentRanks();
        DetectAndFocusToSalaryEntry();
    }

    private void PopulateContentRanks()
    {
        _contentRanks.DestroyChildren();
        _ranksOfSalaryRewards.Clear();
        foreach (var clipSegment in _reward.clipSegments)
        {
            _ranksOfSalaryRewards.Add(_rankFactory.Create(clipSegment, _contentRanks));
        }
    }

    private void RewardTimerLabel_OnTimerComplete(object sender, TimerCompleteArgs args)
    {
        _coroutineController.RunCoroutine(WaitForRewards());
    }

    /// <summary>
    /// A MEC coroutine: it claims the in-flight flag before waiting, so triggers during the
    /// half-second delay are also dropped.
    /// </summary>
    private IEnumerator<float> WaitForRewards()
    {
        if (_isCurrentlyGettingDetails)
            yield break;

        _isCurrentlyGettingDetails = true;
        
        yield return Timing.WaitForSeconds(.5f);

        _salaryController.GetSalaryRewardDetails(false);
    }

    private void SalaryController_OnSalaryRewardsDetailsReceived(object sender, PlayerSalaryDetails reward)
    {
        // Clearing the flag here re-enables WaitForRewards for the next timer, claim or table
        // trigger.
        _isCurrentlyGettingDetails = false;
        _shouldGetDetails = false;

        // The bars read the controller's stored state, not the argument, so they are rebuilt even
        // when the argument is null.
        PopulateSalaryBar();
        PopulateRewardsBar();
        SetCollectButtonState();

        if (reward == null)
            return;

        // When the player is frozen, the freeze rank is used; otherwise the first clip's rank, or
        // null, which becomes 0 below.
        var frozenRank = reward.IsFrozen ? reward.FreezeRank : reward.Clips?.FirstOrDefault()?.rank;
        var currentlyFrozenClips = reward.Clips?.Where(x =>
            x != null && x.isOwned && x.freezeDetails != null && x.freezeDetails.isFrozen);
        // Example: RemainingFreezeTime 120.7 with 2 frozen owned clips gives 120 + 2 = 122; a
        // negative remaining time counts as 0 before the clip count is added.
        var freezeTime = (int)(reward.RemainingFreezeTime ?? 0);
        // True only if some owned, frozen clip is at least 100% filled.
        var isClaimable = currentlyFrozenClips?.Any(x => x.percentFilled >= 100) == true;

        if (freezeTime < 0) freezeTime = 0;
        freezeTime += currentlyFrozenClips?.Count() ?? 0;
        
        foreach (var rank in _ranksOfSalaryRewards)
        {
            rank.SetClipDetails(frozenRank.GetValueOrDefault(), freezeTime, isClaimable);
        }

        // Set on each details reply, so the view counts as loaded only after the player's details
        // have been shown once.
        IsLoadingCompleted = true;
    }

    private void SalaryController_OnRewardsDeliveryReceived(object sender, ClaimSalaryResponse salary)
    {
        SetCollectButtonState();
        // After a claim, details are refetched so the bars reflect what was paid out.
        _coroutineController.RunCoroutine(WaitForRewards());
    }

    private void OnPlayerAttacked(ScriptMessage_PLAYER_ATTACKED payload)
    {
        // The message carries a battle summary as JSON text.
        var battleSummary = JsonConvert.DeserializeObject<BattleSummary>(payload.Data.JSON);
        if (battleSummary.Attacker.PlayerID == battleSummary.WinningPlayerID)
        {
            // Refreshes only when the attacker won and the attacker's rank before the battle was
            // numerically greater than the defender's. It then calls the controller directly,
            // bypassing the WaitForRewards guard.
            if (battleSummary.Attacker.RankBefore > battleSummary.Defender.RankBefore)
            {
                _playerPositionLabel.SetData(_characterController);
                _salaryController.GetSalaryRewardDetails(false);
            }
        }
    }

    /// <summary>
    /// The most recently opened popup; the close signal closes only this one, and it is null before
    /// the first open.
    /// </summary>
    private FreezeSalaryPopup _freezeSalaryPopup;
    
    private void OnOpenSalaryFreezePopupSignalReceived( OpenSalaryFreezePopupSignal signal )
    {
        var freezeSalaryPopup = _freezeSalaryPopupFactory.Create(signal.Segment, _salaryController.SalaryDetails);
        _freezeSalaryPopup = freezeSalaryPopup;
    }
    
    private void OnCloseSalaryFreezePopupSinalReceived( CloseSalaryFreezePopupSignal obj )
    {
        _freezeSalaryPopup?.Close();
    }

    private void DetectAndFocusToSalaryEntry()
    {
        Debug.Log("DetectAndFocusToSalaryEntry");
        // The first rank in list order that is in the player's range gets focused; if none is, the
        // view does not scroll.
        foreach (var rank in _ranksOfSalaryRewards)
        {
            if (rank.isInPlayerRange)
            {
                FocusToSalaryEntry(rank.GetComponent<RectTransform>());
                break;
            }
        }
    }

    private void FocusToSalaryEntry(RectTransform salaryEntryRectTransform)
    {
        
        // Tweens the container vertically so the given rank entry lines up on screen.
        _containerScreenAligner.AlignVerticalTween(salaryEntryRectTransform);
        
    }
}
