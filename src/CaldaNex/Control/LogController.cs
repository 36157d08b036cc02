/*
 * Keeps a debug-console visibility flag in PlayerPrefs and connects this controller to the debug
 * console's open and game-info hooks. The constructor stores its injected dependencies, loads
 * version data, registers both callbacks and announces the stored visibility state. When the
 * console asks for game info, it gets account, character and version details as label/value pairs.
 * Outside the editor, opening the console emails the log and fires a localized notice through the
 * signal bus. Button clicks are written to the Unity log as tagged lines.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using CaldaNex.Components;
using CaldaNex.Data.UI;
using CaldaNex.Interfaces;
using CaldaNex.UI.Popup;
using I2.Loc;
using Opencoding.Console;
using UnityEngine;
using Zenject;

namespace CaldaNex.Control
{
	public class LogController : ILogController
	{
		const string ShowDebugConsolePersistentKey = "ShowDebugConsole";
		/// <summary>
		/// With a default of 0, the console counts as hidden until something stores 1 under the
		/// key.
		/// </summary>
		const int DefaultConsoleState = 0;

		VersionInformation _vInfo;

		readonly SignalBus _signalBus;
		readonly ICharacterController _characterController;
		readonly IAccountManagementController _accountManagementController;

		public bool ShowDebugConsole
		{
			// Only a stored 1 reads as true; 0 or any other number reads as false.
			get => PlayerPrefs.GetInt(ShowDebugConsolePersistentKey, DefaultConsoleState) == 1;
			set
			{
				PlayerPrefs.SetInt(ShowDebugConsolePersistentKey, value ? 1 : 0);
				// The value is stored before the event fires, so a listener that reads
				// ShowDebugConsole already sees the new state.
				DebugConsoleEventManager.TriggerDebugConsoleStateChanged(value);
			}
		}

		[Inject]
		public LogController(SignalBus signalBus, ICharacterController characterController, IAccountManagementController accountManagementController)
		{
			_signalBus = signalBus;
			_characterController = characterController;
			_accountManagementController = accountManagementController;

			// The "as" cast yields null if the asset is missing or has another type, and
			// GameInfoProvider reads fields from this value.
			_vInfo = Resources.Load("VersionInformation") as VersionInformation;

			DebugConsole.ConsoleAboutToOpen += ConsoleAboutToOpen;
			DebugConsole.GameInfoProvider += GameInfoProvider;

			// Announces the stored state on construction so listeners start out matching
			// PlayerPrefs.
			DebugConsoleEventManager.TriggerDebugConsoleStateChanged(ShowDebugConsole);
		}

		/// <summary>
		/// Returns an empty list unless an account is loaded and a character controller exists;
		/// otherwise the pairs come in the fixed order below.
		/// </summary>
		IEnumerable<KeyValuePair<string, string>> GameInfoProvider()
		{
			List<KeyValuePair<string, string>> result = new List<KeyValuePair<string, string>>();
			if (_accountManagementController?.Account != null)
			{
				if (_characterController != null)
				{
					result.Add(new KeyValuePair<string, string>("Player Id", _accountManagementController.Account.PlayerId));
					result.Add(new KeyValuePair<string, string>("User Name", _accountManagementController.Account.PlayerDocument.UserName));
					result.Add(new KeyValuePair<string, string>("Email", _accountManagementController.Account.PlayerDocument.PlayerEmail.Email));
					result.Add(new KeyValuePair<string, string>("Email State", _accountManagementController.Account.PlayerDocument.PlayerEmail.Status));
					// A null creation time becomes 0, which shows as the Unix epoch, 1970-01-01
					// 00:00:00.
					result.Add(new KeyValuePair<string, string>("Account Created", FromUnixTimeMilliseconds(_accountManagementController.Account.PlayerDocument.created ?? 0).ToString(CultureInfo.InvariantCulture)));
					result.Add(new KeyValuePair<string, string>("Character Name", _characterController.Name));
					result.Add(new KeyValuePair<string, string>("Instance Id", _characterController.InstanceInfo.InstanceId));
					result.Add(new KeyValuePair<string, string>("Last Play Date", FromUnixTimeMilliseconds(_characterController.LastPlayDate).ToString(CultureInfo.InvariantCulture)));
					result.Add(new KeyValuePair<string, string>("Credits", _characterController.Balances.Credits.ToString()));
					result.Add(new KeyValuePair<string, string>("Sparks", _characterController.Balances.Sparks.ToString()));
					result.Add(new KeyValuePair<string, string>("Experience", _characterController.Balances.Experience.ToString()));
					result.Add(new KeyValuePair<string, string>("Level", _characterController.Level.ToString()));
					result.Add(new KeyValuePair<string, string>("Average Star Rating", _characterController.AvgStarRating.ToString()));
					result.Add(new KeyValuePair<string, string>("Clips Total", _characterController.ClipsTotal.ToString()));
					result.Add(new KeyValuePair<string, string>("Rank", _characterController.Rank.ToString()));
					result.Add(new KeyValuePair<string, string>("VERSION", $"v.{_vInfo.Major}.{_vInfo.Minor}.{_vInfo.Revision}.{_vInfo.Build} - {_vInfo.Branch}"));
				}
			}

			return result;
		}

		public void ReportButtonClick(string id, States view, string context = null)
		{
			// For example, id "play" in view Home with context "tutorial" logs "CustomLog:
			// ButtonClick in view:Home, id:play, context:tutorial".
			string reportString = $"CustomLog: ButtonClick in view:{view}, id:{id}";
			if (!string.IsNullOrEmpty(context))
			{
				reportString += $", context:{context}";
			}

			Debug.Log(reportString);
		}

		bool ConsoleAboutToOpen()
		{
			// In the Windows or macOS editor the console opens without sending an email or showing
			// a notice.
			if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
			{
				return true;
			}

			DebugConsole.Instance.EmailLog(null);

			// Both callbacks are empty lambdas, so closing the notice has no further effect.
			NoticePopup.Signal showNotice = new NoticePopup.Signal(LocalizationManager.GetTranslation("Notices/email-sent"), LocalizationManager.GetTranslation("Notices/emailReportMessage"), NoticeButtonData.Factory.PositiveWithTickSetup(ButtonTextId.Ok, () => { }), () => { });
			_signalBus.Fire(showNotice);

			return true;
		}

		/// <summary>
		/// Counts milliseconds from the UTC epoch; for example, 86400000 gives 1970-01-02 00:00
		/// UTC.
		/// </summary>
		static DateTime FromUnixTimeMilliseconds(long unixTime)
		{
			var dateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			return dateTime.AddMilliseconds(unixTime);
		}
	}
}
