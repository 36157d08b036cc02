/*
 * Manages the player's salary by fetching salary details and the reward table from GameSparks,
 * claiming and freezing salary, and notifying listeners through events and signals. A FusionTimer
 * drives polling: after details arrive, the timer is set to the fill time of the first unlocked
 * clip that is not yet full, and when it completes, details are fetched again without the cache. A
 * segment switch arms the timer for 1 so details refresh soon, and logout terminates it. As an
 * initialization step, salary counts as ready for characters below level 5, and otherwise only
 * once both details and the table are loaded.
 */
using System;
using CaldaNex.Data;
using CaldaNex.Data.Cloudsync;
using CaldaNex.Data.Equipment;
using CaldaNex.Data.Player;
using CaldaNex.Data.Responses;
using CaldaNex.Data.Salary;
using CaldaNex.Data.UI;
using CaldaNex.Interfaces;
using CaldaNex.UI.Popup;
using CaldaNex.UI.Toaster;
using CaldaNex.View.Salary;
using I2.Loc;
using Zenject;

namespace CaldaNex.Control
{
    public class SalaryController : ISalaryController, IGSInitialize, IInventoryModifier
    {
        public event EventHandler<PlayerSalaryDetails> OnSalaryDetailsReceived;
        public event EventHandler<SalaryDetails> OnSalaryRewardTableReceived;
        public event EventHandler<ClaimSalaryResponse> OnClaimSalaryReceived;

        public PlayerSalaryDetails RewardsDetails { get; private set; }
        public SalaryDetails SalaryDetails { get; private set; }

        private readonly SignalBus _signalBus;
        private readonly ICharacterController _characterController;
        private readonly GamesparksController _gamesparksController;
        private readonly ICloudSyncController _cloudSyncController;
        private readonly RewardService _rewardService;
        private readonly FusionTimer _timer;
        private ServerTime lastServerTime;

        public long Credits => _characterController.Balances.Credits;
        public long Sparks => _characterController.Balances.Sparks;

        [Inject]
        public SalaryController(SignalBus signalBus, GamesparksController gamesparksController,
            IInventoryController inventoryController, ICharacterController characterController,
            ICloudSyncController cloudSyncController, RewardService rewardService, FusionTimer timer)
        {
            _timer = timer;
            _cloudSyncController = cloudSyncController;
            _characterController = characterController;
            inventoryController.Subscribe(this);
            _signalBus = signalBus;
            _gamesparksController = gamesparksController;
            _rewardService = rewardService;
            _characterController.OnSegmentSwitched += AccountManagementOnOnSegmentSwitched;
            _signalBus.Subscribe<PlayerLoggedOutSignal>(OnUserLogoutSignalReceived);
            _timer.OnTimerComplete += CheckPlayersSalary;
            _timer.UpdateFrequencyInSeconds = 1;
        }

        private void AccountManagementOnOnSegmentSwitched(object sender, string e)
        {
            _timer.SetTimer(1);
        }

        private void OnUserLogoutSignalReceived(PlayerLoggedOutSignal signal)
        {
            _timer.Terminate = true;
        }

        private void CheckPlayersSalary(object sender, TimerCompleteArgs args)
        {
            GetSalaryRewardDetails(false);
        }

        /// <summary>
        /// With useCache and existing details, listeners get the cached copy and the timer is
        /// re-armed at once, but a server request is still sent and its response replaces the
        /// details.
        /// </summary>
        public void GetSalaryRewardDetails(bool useCache = true)
        {
            if (useCache && RewardsDetails != null)
            {
                OnSalaryDetailsReceived?.Invoke(this, RewardsDetails);
                SetTimer();
            }

            _gamesparksController.GetSalaryDetails(OnGetSalaryDetailsReceived, null);
        }

        public void GetSalaryRewardTable()
        {
            // The reward table comes from the cloud-sync SalariesCache when a non-null entry
            // exists; the server is asked only on a cache miss.
            var cached = _cloudSyncController.QueryCache<SalariesCache, SalaryDetails>(x => x != null);

            if (cached != null)
            {
                SalaryDetails = cached;
                OnSalaryRewardTableReceived?.Invoke(this, SalaryDetails);
                return;
            }

            _gamesparksController.GetSalaryRewardTable(OnGetSalaryRewardTableResponseReceived, null);
        }

        public void ClaimSalary()
        {
            _gamesparksController.ClaimSalaryRewards(OnClaimSalary);
        }

        public void CheckBalance()
        {
            _characterController.CheckBalance();
        }

        public void Lock(Clipsegment segment, int clips)
        {
            // Both outcomes go to overloads named OnFreezeSalary, chosen by parameter type: the
            // response overload for success and the GSError overload for failure.
            _gamesparksController.FreezeSalary(OnFreezeSalary, OnFreezeSalary, clips);
        }
        
        private void SetTimer()
        {
            if (RewardsDetails?.Clips == null)
            {
                return;
            }
            
            // Scans only the clips the player has unlocked, bounded by the array length. With
            // percentFilled [100, 40, 0] and two unlocked clips, clip 0 is skipped and the timer
            // is set to clip 1's timeToFill. If every unlocked clip is full, the timer is left as
            // it was.
            for (int i = 0; i < RewardsDetails.ClipsUnlockedByPlayer && i < RewardsDetails.Clips.Length; i++)
            {
                if (RewardsDetails.Clips[i].percentFilled >= 100)
                {
                    continue;
                }

                _timer?.SetTimer((long)RewardsDetails.Clips[i].timeToFill);
                break;
            }

        }

        private void OnGetSalaryDetailsReceived(GetSalaryDetailsResponse response)
        {
            RewardsDetails = response.Rewards;
            // The rank is broadcast before the details event, and the timer is then re-armed from
            // the new details.
            _signalBus.Fire(new Data.Characters.CharacterRankChangedSignal(response.CurrentRank));
            OnSalaryDetailsReceived?.Invoke(this, RewardsDetails);
            SetTimer();
            _signalBus.Fire(new Data.FTUE.TutorialSignal(Data.FTUE.TutorialHooks.Salary_Loaded, false));
        }

        private void OnGetSalaryRewardTableResponseReceived(GetSalaryRewardTableResponse response)
        {
            SalaryDetails = response.Rewards;
            OnSalaryRewardTableReceived?.Invoke(this, SalaryDetails);
        }

        private void OnClaimSalary(ClaimSalaryResponse response)
        {
            // Claim rewards go through RewardService, which fires the reward popup. A Blocker
            // complete signal for the GameSparks source, tagged with this class name, and the
            // Salary_Collected tutorial hook follow.
            _rewardService.ProcessRewards(response);
            OnClaimSalaryReceived?.Invoke(this, response);
            _signalBus.Fire(new Blocker.Signal(Blocker.Source.GameSparks, Blocker.Status.Complete, GetType().Name));
            _signalBus.Fire(new Data.FTUE.TutorialSignal(Data.FTUE.TutorialHooks.Salary_Collected, false));
        }

        private void OnFreezeSalary(FreezeSalaryResponse obj)
        {
            _signalBus.Fire(new CloseSalaryFreezePopupSignal());
            _signalBus.Fire(new Toaster.Signal(ScriptLocalization.Notices.salary_locked_successful));
            // After a successful freeze, the reward table is refreshed, possibly from the
            // cloud-sync cache, and the balance is rechecked.
            GetSalaryRewardTable();
            _characterController.CheckBalance();
        }

        private void OnFreezeSalary(GSError error)
        {
            _signalBus.Fire(new NoticePopup.Signal(ButtonTextId.Ok, error));
        }

        #region IGSINITIALIZE

        public event EventHandler<ItemData[]> OnInventoryModified;
        public event EventHandler<ItemData[]> OnInventoryItemsChanged;
        public int Priority => 0;

        /// <summary>
        /// Operator precedence makes this Level &lt; 5 || (RewardsDetails != null &amp;&amp;
        /// SalaryDetails != null).
        /// </summary>
        public bool IsInitialized => (_characterController.Level < 5 || RewardsDetails != null && SalaryDetails != null);
        public bool IsInitializing { get; private set; }
        public bool IsBlocking => false;

        public void Initialize()
        {
            if (IsInitialized)
            {
                return;
            }

            if (IsInitializing)
            {
                return;
            }

            IsInitializing = true;

            // Characters below level 5 skip the fetch and clear IsInitializing, since
            // IsInitialized is already true for them.
            if (_characterController.Level < 5)
            {
                IsInitializing = false;
                return;
            }

            GetSalaryRewardTable();
            GetSalaryRewardDetails();
        }
        
        public void Initialize(bool force)
        {
            // Unlike Initialize(), this skips the IsInitialized check, and force also bypasses the
            // in-progress guard so both fetches run again.
            if (IsInitializing && !force)
            {
                return;
            }

            IsInitializing = true;

            if (_characterController.Level < 5)
            {
                IsInitializing = false;
                return;
            }

            GetSalaryRewardTable();
            GetSalaryRewardDetails();
        }
        #endregion IGSINITIALIZE
    }
}
