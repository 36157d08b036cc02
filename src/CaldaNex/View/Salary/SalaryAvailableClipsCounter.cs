/*
 * Counts the salary clips that are full, for a notification badge. The badge refreshes whenever
 * the salary controller raises its claim, details or reward-table events. Subscriptions are added
 * in OnInitialize and removed in OnDispose. CheckData asks the controller for reward details when
 * the base class is set to request data.
 */
using System;
using System.Linq;
using CaldaNex.Data.Responses;
using CaldaNex.Data.Salary;
using CaldaNex.Interfaces;
using CaldaNex.View.Notices;
using UnityEngine;
using Zenject;

namespace CaldaNex.View.Salary
{
    public class SalaryAvailableClipsCounter : NotificationCounter
    {
        /// <summary>
        /// Counts clips with percentFilled at 100 or more, treating missing details or clips as 0.
        /// The result is clamped to ClipsUnlockedByPlayer, or to 3 when that value is unavailable;
        /// for example, 5 full clips with 2 unlocked gives 2.
        /// </summary>
        public override int Value => Mathf.Clamp((_salaryController.RewardsDetails?.Clips?.Count(x => x.percentFilled >= 100)) ?? 0, 0, _salaryController.RewardsDetails?.ClipsUnlockedByPlayer ?? 3);

        #region Adapter References
        private ISalaryController _salaryController;
        #endregion

        #region Dependency Injection
        [Inject]
        public void Construct(ISalaryController salaryController)
        {
            _salaryController = salaryController;
        }
        #endregion

        protected override void CheckData()
        {
            // Runs only from the base Initialize, and only when the request option is set on the
            // component.
            _salaryController.GetSalaryRewardDetails(true);
        }

        protected override void OnInitialize()
        {
            _salaryController.OnClaimSalaryReceived += SalaryControllerOnOnRewardsDeliveryReceived;
            _salaryController.OnSalaryDetailsReceived += SalaryControllerOnOnMySalaryRewardsDetailsReceived;
            _salaryController.OnSalaryRewardTableReceived += SalaryControllerOnOnSalaryDetailsReceived;
        }

        /// <summary>
        /// Removes the same three handlers that OnInitialize added, so the two lists must stay
        /// matched.
        /// </summary>
        protected override void OnDispose()
        {
            _salaryController.OnClaimSalaryReceived -= SalaryControllerOnOnRewardsDeliveryReceived;
            _salaryController.OnSalaryDetailsReceived -= SalaryControllerOnOnMySalaryRewardsDetailsReceived;
            _salaryController.OnSalaryRewardTableReceived -= SalaryControllerOnOnSalaryDetailsReceived;
        }

        private void SalaryControllerOnOnSalaryDetailsReceived(object sender, SalaryDetails salaryDetails)
        {
            CheckValues();
        }

        private void SalaryControllerOnOnMySalaryRewardsDetailsReceived(object sender, PlayerSalaryDetails details)
        {
            CheckValues();
        }

        private void SalaryControllerOnOnRewardsDeliveryReceived(object sender, ClaimSalaryResponse claimSalaryResponse)
        {
            CheckValues();
        }
    }
}
