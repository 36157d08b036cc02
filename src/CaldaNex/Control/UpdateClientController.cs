/*
 * Decides whether the running client's version matches the server's. The local version comes from
 * a VersionInformation resource as "Major.Minor.Revision.Build". App-version messages sent by the
 * server set `NeedsRestart` when they target this platform and carry a different, non-"default"
 * version. `CheckClientVersion` compares the local version with the authentication response's
 * Android version and passes the result to a callback, together with that response's meta list.
 */
using System;
using System.Collections.Generic;
using GameSparks.Api.Messages;
using UnityEngine;
using Zenject;
using CaldaNex.Interfaces;
using CaldaNex.View.OutOfDate;
using CaldaNex.Data.Responses;

namespace CaldaNex.Control
{
	public class UpdateClientController : IUpdateClientController
	{
		private VersionInformation _vInfo;

		private const string DefaultVersion = "default";

		private Dictionary<string, long> _cloudSyncVersions;

		public bool NeedsRestart { get; private set; }

		[Inject]
		public UpdateClientController(SignalBus signalBus)
		{
			_vInfo = Resources.Load("VersionInformation") as VersionInformation;
			// The subscription is to a static event, so the event keeps this instance reachable
			// and calling its handler for the life of the app.
			ScriptMessage_AppVersionUpdate_Message.Listener += RemoteSettingsOnUpdated;
			NeedsRestart = false;
		}

		private void RemoteSettingsOnUpdated(ScriptMessage_AppVersionUpdate_Message obj)
		{
			object platform;
			obj.Data.BaseData.TryGetValue("platform", out platform);

			if (platform != null)
			{
				// A message for the other platform clears the flag and is ignored; for example,
				// "ios" received on Android. A message with no platform key applies to every
				// platform.
				if ((platform.Equals("ios") && !Application.platform.Equals(RuntimePlatform.IPhonePlayer)) ||
					(platform.Equals("android") && !Application.platform.Equals(RuntimePlatform.Android)))
				{
					NeedsRestart = false;
					return;
				}
			}

			object versionString;
			obj.Data.BaseData.TryGetValue("versionString", out versionString);

			if (versionString != null &&
				versionString.Equals(DefaultVersion))
			{
				NeedsRestart = false;
				return;
			}
			
			string myVersion = $"{_vInfo.Major}.{_vInfo.Minor}.{_vInfo.Revision}.{_vInfo.Build}";

			if (versionString != null &&
				!myVersion.Equals(versionString) &&
				!((string)versionString).Equals(DefaultVersion))
			{
				NeedsRestart = true;
			}
		}

		private bool CheckIfLatestVersion(CustomAuthenticationResponse authData)
		{
			string myVersion = $"{_vInfo.Major}.{_vInfo.Minor}.{_vInfo.Revision}.{_vInfo.Build}";

			_cloudSyncVersions = authData.MetaList;

			Debug.Log($"VERSION CHECK --- Remote android version: {authData.AndroidVersion} --- Local version: {myVersion}");

			// The client counts as current when the versions match exactly or when the server
			// sends "default".
			return myVersion.Equals(authData.AndroidVersion) ||
				authData.AndroidVersion.Equals(DefaultVersion);
		}

		private bool CheckIfForceUpdate()
		{
			return false;
		}

		private bool CheckIfRecommendedUpdate()
		{
			return false;
		}

		public void CheckClientVersion(Action<UpdateClientData> correctVersion, CustomAuthenticationResponse authData)
		{
            // C# evaluates arguments from left to right, so `CheckIfLatestVersion` assigns
            // `_cloudSyncVersions` before the fourth argument reads it.
            correctVersion?.Invoke(new UpdateClientData(
			                           CheckIfLatestVersion(authData),
			                           CheckIfForceUpdate(),
									   CheckIfRecommendedUpdate(), 
									_cloudSyncVersions));
		}
	}
}
