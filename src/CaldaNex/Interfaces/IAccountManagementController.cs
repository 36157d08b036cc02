/*
 * Contract for the player's account: registration, account creation with an error callback,
 * password reset, and loading or clearing account details, instances and segments. It extends
 * IGSInitialize. The Get methods return void, so segment and character results arrive through the
 * two events instead.
 */
using System;
using CaldaNex.Data.Characters;
using CaldaNex.Data.Player;
using CaldaNex.Data.Servers;
using CaldaNex.Data;

namespace CaldaNex.Interfaces
{
  public interface IAccountManagementController : IGSInitialize
  {
    event EventHandler<SegmentInfo> OnSegmentInfoLoaded;
    
    event EventHandler<CharacterOverview []> OnCharactersUpdated;

    PlayerAccount Account { get; }

    ServerInfo[] Segments { get; }

    bool UsingDeviceAuth { get; }

    bool IsRegistered { get; }

    void RegisterPlayer(string displayName, string aEmail, string aPassword);

    void CreateAccount(Action<GSError> onError);

    void ResetPassword(string forgotPasswordEmail);

    void GetPlayersInstances();

    void GetAccountDetails();

    void ClearAccountDetails();

    void GetInstanceSegments();

    void ClearInstanceSegments();
  }
}
