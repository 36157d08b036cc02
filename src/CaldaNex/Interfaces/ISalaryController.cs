/*
 * Salary contract: fetch details and the reward table, claim, check balance and lock clip
 * segments, with results raised through events. It extends IGSInitialize.
 */
using System;
using CaldaNex.Data.Responses;
using CaldaNex.Data.Salary;

namespace CaldaNex.Interfaces
{
  public interface ISalaryController : IGSInitialize
  {
    event EventHandler<PlayerSalaryDetails> OnSalaryDetailsReceived;
    event EventHandler<SalaryDetails> OnSalaryRewardTableReceived;
    event EventHandler<ClaimSalaryResponse> OnClaimSalaryReceived;

    PlayerSalaryDetails RewardsDetails { get; }

    SalaryDetails SalaryDetails { get; }

    void ClaimSalary();

    void GetSalaryRewardTable();

    /// <summary>
    /// useCache defaults to true, so a call without arguments passes true.
    /// </summary>
    void GetSalaryRewardDetails(bool useCache = true);

    void CheckBalance();

    void Lock(Clipsegment segment, int clips);
  }
}
