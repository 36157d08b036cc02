/*
 * Sets which of two on/off toggles can be pressed from one audio setting, read once when Zenject
 * calls Construct. The watched setting picks one of three muted flags on the settings controller.
 * When that flag is true, only OnToggle is interactable; otherwise only OffToggle is. Nothing in
 * this class refreshes the toggles after injection.
 */
using CaldaNex.Interfaces;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class AudioButtonsToggle : MonoBehaviour
{
    #region Injecteds Data

    private ISettingsController _settingsController;

    #endregion

    public enum Setting
    {
        Mute = 0,
        Music = 1,
        Effect = 2
    }
    
    #region Serarialized Data

    [SerializeField]
    public Setting WatchingSetting;
    
    public Toggle OnToggle;
    public Toggle OffToggle;

    #endregion

    #region Zenject

    [Inject]
    public void Construct(ISettingsController settingsController)
    {
        _settingsController = settingsController;

        // WatchingSetting comes from the inspector and must be set before injection. Any value
        // outside the three named members hits default and leaves both toggles as they were. For
        // example, Music with IsMusicMuted true makes OffToggle non-interactable and OnToggle
        // interactable.
        switch (WatchingSetting)
        {
            default:
                return;
            case Setting.Mute:
            {
                OffToggle.interactable = !_settingsController.IsMuted;
                OnToggle.interactable = _settingsController.IsMuted;
                break;
            }   
            case Setting.Music:
            {
                OffToggle.interactable = !_settingsController.IsMusicMuted;
                OnToggle.interactable = _settingsController.IsMusicMuted;
                break;
            }   
            case Setting.Effect:
            {
                OffToggle.interactable = !_settingsController.IsEffectMuted;
                OnToggle.interactable = _settingsController.IsEffectMuted;
                break;
            }
        }
    }

    #endregion
}
