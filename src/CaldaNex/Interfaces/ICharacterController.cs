/*
 * Contract for the active character: identity, level and XP, team, balances, leaderboard position
 * and history, and its instance. It also creates, deletes, renames and switches characters, syncs
 * from CharacterData, and tracks the countdown to the instance reset. It extends IGSInitialize,
 * IDisposable and I2 Localization's ILocalizationParamsManager, so it also serves as a parameter
 * source for localized text.
 */
using System;
using CaldaNex.Data.Characters;
using CaldaNex.Data.Common;
using CaldaNex.Data.Leaderboard;
using CaldaNex.Data.Player;
using CaldaNex.Data.Servers;
using I2.Loc;

namespace CaldaNex.Interfaces
{
  public interface ICharacterController : IGSInitialize 
      ,IDisposable
      ,ILocalizationParamsManager
  {
    Position LeaderboardPostion { get; }
    
    LeaderboardHistory LeaderboardHistory { get; }

    /// <summary>
    /// The countdown is a long set through SetSecondsToInstanceReset;
    /// OnSecondsToInstanceResetChanged carries it as a double.
    /// </summary>
    long SecondsToInstanceReset { get; }

    long Xp { get; }

    long NextLevelRequiredXp { get; }

    int MaxLevel { get; }

    int Rank { get; set; }

    string Name { get; }

    string NameWithoutNumber { get; }

    string Id { get; }

    float AvgStarRating { get; }

    int PilotId { get; }

    int GuardId { get; }

    Team Team { get; }

    long CreatedDate { get; }

    long LastPlayDate { get; }

    long Level { get; }

    int ClipsTotal { get; }

    int MaxUnitPerSquad { get; }

    int AvailableSquadsCount { get; }

    GSBalance Balances { get; }

    ServerInfo InstanceInfo { get; }

    event EventHandler OnCharacterChanged;

    event EventHandler<double> OnSecondsToInstanceResetChanged;

    event EventHandler OnInstanceReset;

    void CheckBalance();

    void Update();

    void SetSecondsToInstanceReset(long value);

    void SyncCharacterData(Data.Player.CharacterData characterData);

    /// <summary>
    /// Renaming reports its result through the bool callback.
    /// </summary>
    void SetCharacterName(string username, Action<bool> completed);

    /// <summary>
    /// Delete and create take a name and an instance, while SwitchCharacter needs only the
    /// instance.
    /// </summary>
    void DeleteCharacter(string name, string instance);

    void CreateCharacter(string name, string instance);

    void SwitchCharacter(string instance);

    event EventHandler<string> OnSegmentSwitched;

    /// <summary>
    /// These match Unity's OnApplicationPause and OnApplicationQuit message signatures.
    /// </summary>
    void OnApplicationPause(bool isPaused);
    void OnApplicationQuit();
  }
}
