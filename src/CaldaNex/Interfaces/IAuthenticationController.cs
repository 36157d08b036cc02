/*
 * Login contract: device or credential authentication, logout, and login by name or by name and
 * password.
 */
using System;

namespace CaldaNex.Interfaces
{
  public interface IAuthenticationController
  {
    bool LoggedIn { get; }

    void AuthenticateDevice();

    void AuthenticateUsingCredentials(Action<bool> onResponse);

    void Logout();

    /// <summary>
    /// changeState defaults to false here but to true in the overload that takes a password.
    /// </summary>
    void Login(string username, bool changeState = false);

    void Login(string aUserName, string aPassword, bool changeState = true);
  }
}
