/*
 * Handles player login and logout over GameSparks through GamesparksController, keeping passwords
 * in ICredentialsController and reporting results as SignalBus signals. The login callbacks set
 * LoggedIn and logout clears it. A completed logout returns to the Login view and authenticates
 * the device again. A session-terminated message shows a notice whose button and dismissal both
 * run that same logout path.
 */
using System;
using System.Linq;
using CaldaNex.Data;
using CaldaNex.Data.Player;
using CaldaNex.Data.Signals;
using CaldaNex.Data.UI;
using CaldaNex.Interfaces;
using CaldaNex.UI.Popup;
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using UnityEngine.Events;
using Zenject;

namespace CaldaNex.Control
{
	public class AuthenticationController : IAuthenticationController
	{
		public bool LoggedIn { get; private set; }

		private readonly GamesparksController _gamesparksController;
		private readonly ICredentialsController _credentialsController;

		private readonly SignalBus _signalBus;
		
		public AuthenticationController(SignalBus signalBus, GamesparksController gamesparksController, ICredentialsController credentialsController)
		{
			_signalBus = signalBus;
			_gamesparksController = gamesparksController;
			_credentialsController = credentialsController;
			
			SessionTerminatedMessage.Listener += OnSessionTerminatedMessageReceived;
		}

		public void AuthenticateDevice()
		{
			_gamesparksController.AuthenticateDevice();
		}

		/// <summary>
		/// LoggedIn is cleared at once, before the server confirms, and then again in the callback.
		/// </summary>
		public void Logout()
		{
			_gamesparksController.PlayerLogout(LogoutPlayerCallback);
			LoggedIn = false;
		}

		private void LogoutPlayerCallback()
		{
			LoggedIn = false;
			_signalBus.Fire(new PlayerLoggedOutSignal());
			
			_signalBus.Fire(new ChangeViewSignal(States.Login, null, true));
			_gamesparksController.AuthenticateDevice();
		}

		/// <summary>
		/// Only the first saved username is tried. On failure the saved credentials are cleared
		/// without the error popup, and onResponse reports true or false after the matching login
		/// callback has run.
		/// </summary>
		public void AuthenticateUsingCredentials(Action<bool> onResponse)
		{
			if (!_credentialsController.HasSavedCredentials)
			{
				onResponse?.Invoke(false);
				return;
			}
			
			var user = _credentialsController.SavedCredentials.First();
			var pass = string.Empty;

			_credentialsController.GetCredentials(user, out pass, this);
			
			_gamesparksController.PlayerLogin(x =>
			{
				LoginPlayerCallbackKeepState(x);
				onResponse?.Invoke(true);
			}, x =>
			{
				OnLoginFailed(x, user, true);
				onResponse?.Invoke(false);
			}, user, pass);
		}

		/// <summary>
		/// With no stored password for the user, this returns without contacting the server or
		/// notifying anyone. changeState defaults to false here but to true in the overload below.
		/// </summary>
		public void Login(string username, bool changeState = false)
		{
			string pass;
			_credentialsController.GetCredentials(username, out pass, this);

			if (string.IsNullOrWhiteSpace(pass))
			{
				return;
			}
			
			Login(username, pass, changeState);
		}

		/// <summary>
		/// Credentials are saved before the attempt, and a failed login clears them again through
		/// OnLoginFailed.
		/// </summary>
		public void Login(string aUserName, string aPassword, bool changeState = true)
		{
			_credentialsController.Add(aUserName, aPassword);

			if (changeState)
			{
				// With changeState set, a successful login moves to AccountLoadData; without it,
				// the login only sets LoggedIn.
				_gamesparksController.PlayerLogin(LoginPlayerCallbackLoadData, x => { OnLoginFailed(x, aUserName); }, aUserName, aPassword);
				return;
			}
			
			_gamesparksController.PlayerLogin(LoginPlayerCallbackKeepState, x => { OnLoginFailed(x, aUserName); }, aUserName, aPassword);
		}

		private void LoginPlayerCallbackLoadData(AuthenticationResponse response)
		{
			LoggedIn = true;

			_signalBus.Fire(new ChangeViewSignal(States.AccountLoadData, null, false));
		}

		private void LoginPlayerCallbackKeepState(AuthenticationResponse response)
		{
			LoggedIn = true;
		}

		private void OnLoginFailed(GSError error, string user, bool onAuth = false)
		{
			_credentialsController.Clear();
			if (!onAuth)
				_signalBus.Fire(new NoticePopup.Signal(ButtonTextId.Ok, error));
		}
		
		private void OnSessionTerminatedMessageReceived(SessionTerminatedMessage message)
		{
			var signal = new NoticePopup.Signal(I2.Loc.ScriptLocalization.Errors.session_terminated,
				new NoticeButtonData(LogoutPlayerCallback, ButtonTextId.Ok, ButtonIconType.None), LogoutPlayerCallback);
			
			_signalBus.Fire(signal);
		}
	}
}
