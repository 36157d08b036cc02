/*
 * Battle setup contract: challenging players, confirming or quick-starting battles, loading
 * battles by reservation id, summary or tutorial squad, and cancelling or unloading them. It
 * exposes the last ChallengeData, the BattleData and a settable BattleReservationData.
 */
using System;
using System.Collections.Generic;
using CaldaNex.Data.Battle;
using CaldaNex.Data.Squads;
using CaldaNex.View.Formation;
using UnityEngine;

namespace CaldaNex.Interfaces
{
  public interface IBattleController
  {
    bool IsReplayBattle { get; }

    void ConfirmBattle();

    void QuickBattle();

    void StartDebugBattle(string aBattle);
    
    void UnloadBattle();

    ReservationData BattleReservationData { get; set; }

    /// <summary>
    /// Last known battle challenge variable
    /// So we can cancel battles
    /// </summary>
    ChallengeData ChallengeData { get; }

    BattleData BattleData { get; }

    /// <summary>
    /// ChallengePlayer reports its outcome as a bool, while ChallengePibs returns nothing.
    /// </summary>
    bool ChallengePlayer(ChallengeData challengeData);

    void ChallengePibs(ChallengeData challengeData);

    /// <summary>
    /// typeOfBattle defaults to null, and the result comes back as a Squad.Battle through
    /// onComplete.
    /// </summary>
    void PopulateDefenderGrid
      ( FormationGrid grid
      , List<GameObject> guardsList
      , Action<Squad.Battle> onComplete
      , string typeOfBattle = null);

    void CancelBattle();

    void LoadTutorialBattle(Squad squad);

    void LoadBattleByReservationId(string id);

    void LoadBattle(BattleSummary battleSummary);

    /// <summary>
    /// Returns IEnumerator&lt;float&gt;, the MovementEffects shape that
    /// ICoroutineController.RunCoroutine accepts.
    /// </summary>
    IEnumerator<float> LoadBattleData();

    void ProcessOutcomeRewards();
  }
}
