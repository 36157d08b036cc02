// Stand-in for GameSparks.Platforms.DefaultPlatform and IGameSparksTimer: the component that starts the SDK and names the device.
using System;
using GameSparks.Core;
using UnityEngine;

namespace GameSparks.Platforms
{
    public interface IGameSparksTimer
    {
        void Initialize(int interval, Action callback);

        void Trigger();

        void Stop();
    }

    public class DefaultPlatform : MonoBehaviour
    {
        private const string DeviceIdKey = "gamesparks.deviceid";

        /// <summary>This install's id, made on first use and kept in PlayerPrefs.</summary>
        public string DeviceId
        {
            get
            {
                if (!PlayerPrefs.HasKey(DeviceIdKey))
                {
                    PlayerPrefs.SetString(DeviceIdKey, Guid.NewGuid().ToString("N"));
                    PlayerPrefs.Save();
                }
                return PlayerPrefs.GetString(DeviceIdKey);
            }
        }

        public string DeviceOS
        {
            get { return Application.platform == RuntimePlatform.IPhonePlayer ? "IOS" : "ANDROID"; }
        }

        private void Start()
        {
            GS.Initialise(this);
        }

        private void OnDestroy()
        {
            GS.Shutdown(this);
        }
    }
}
