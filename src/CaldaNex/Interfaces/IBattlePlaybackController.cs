/*
 * Playback contract for a recorded battle that is stepped through by round, turn and action, with
 * play, pause, resume and speed control. It exposes the current round, turn and action sequence,
 * the starting position, and health values and unit status cards for both sides. EndBattle yields
 * floats, so it fits ICoroutineController's IEnumerator<float> methods.
 */
using System.Collections.Generic;
using CaldaNex.Data.Battle;
using CaldaNex.View.Battle;
using UnityEngine;

namespace CaldaNex.Interfaces
{
  public interface IBattlePlaybackController
  {
    int WinningTeam { get; set; }

    int CurrentRound { get; }

    int CurrentTurn { get; }

    List<Round> RoundsToParse { get; }

    float PlaybackSpeed { get; set; }

    bool AutoPlay { get; }

    bool DidSkip { get; set; }

    int StartingRound { get; set; }

    int StartingTurn { get; set; }

    UnitStatusCard AttackingUnitStatusCard { get; set; }

    UnitStatusCard DefendingUnitStatusCard { get; set; }

    UnitStatusCard[] SmallAttackingUnitStatusCards { get; set; }

    UnitStatusCard[] SmallDefendingUnitStatusCards { get; set; }

    float PlayerMaxHealth { get; set; }

    float OpponentMaxHealth { get; set; }

    float PlayerCurrentHealth { get; set; }

    float OpponentCurrentHealth { get; set; }

    ActionSequenceData CurrentActionSequence { get; }

    void Play(int aRound, int aTurn);

    void Resume();

    void Pause();

    void LoadBattle();

    /// <summary>
    /// Rounds and turns can step both ways, but actions only step forward.
    /// </summary>
    void ReadNextRound();

    void ReadPreviousRound();

    void ReadNextTurn();

    void ReadPreviousTurn();

    void ReadNextAction();

    void UnloadBattle();

    IEnumerator<float> EndBattle(bool aWait);

    void SetHealthText();
  }
}
