/*
 * Settings contract: mute, volume, language, notification and warning flags, save and load, logout
 * and account changes. It extends IGSInitialize.
 */
namespace CaldaNex.Interfaces
{
  public interface ISettingsController : IGSInitialize
  {
    bool IsMuted { get; }

    bool IsMusicMuted { get; }

    bool AllowPushNotifications { get; }

    bool AllowWarnings { get; }

    bool IsEffectMuted { get; }

    float MusicVolume { get; }

    float EffectVolume { get; }

    string Language { get; }

    void SaveSettings();

    /// <summary>
    /// LoadSettings reports through a bool callback, while SaveSettings returns nothing.
    /// </summary>
    void LoadSettings(System.Action<bool> onLoaded);

    void ChangeLanguage(string language);

    void ChangeMusicVolume(float volume);

    void ChangeEffectVolume(float volume);

    void PushNotifications(bool allow);

    void GameWarnings(bool allow);

    /// <summary>
    /// Muting is split three ways, for all sound, effects and music, each with its own flag.
    /// </summary>
    void MuteSound(bool mute);

    void MuteEffects(bool mute);

    void MuteMusic(bool mute);

    void Logout();

    void ChangeAccount(string accountName);

    void AddAccount(string name, string password);

    void ResetGameData();
  }
}
