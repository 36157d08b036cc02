/*
 * Settings screen view that loads current values into its controls and forwards UI events to the
 * settings, localization and log controllers. OnLoad fills the sliders, switches and language
 * dropdown before calling the base load, and marks loading as complete. OnDispose saves the
 * settings. Each public method in the external-use region passes its argument straight to a
 * controller or opens a link.
 */
using System;
using System.Linq;
using CaldaNex.Data.UI;
using CaldaNex.Interfaces;
using CaldaNex.UI.Popup;
using CaldaNex.View;

using I2.Loc;

using Sirenix.OdinInspector;

using TMPro;

using UnityEngine;
using UnityEngine.UI;

using Zenject;

using NoticePopup = CaldaNex.UI.Popup.NoticePopup;
using CaldaNex.Assets.Scripts.Data;

public class SettingsView : BaseView
{
	[SerializeField][TabGroup("Settings")] private TMP_Dropdown _langaugeDropdown;
	[SerializeField][TabGroup("Settings")] private Slider       _musicSlider;
	[SerializeField][TabGroup("Settings")] private Slider       _effectSlider;
	[SerializeField][TabGroup("Settings")] private UISwitch      _autoCompleteSwitch;
	[SerializeField][TabGroup("Settings")] private UISwitch     _noticeSwitch;
	[SerializeField][TabGroup("Settings")] private UISwitch _debugSwitch;


	public ISettingsController _settingsController;

	private ICharacterController    _characterController;
	private ILocalizationController _localizationController;
	private ILogController          _logController;

	private SignalBus _signalBus;

	[Inject]
	public void Construct(ISettingsController settingsController, ICharacterController aCharacterController,
		ILocalizationController localizationController, ILogController logController, SignalBus signalBus)
	{
		_localizationController = localizationController;
		_settingsController     = settingsController;
		_characterController = aCharacterController;
		_logController          = logController;
		_signalBus              = signalBus;
	}

	protected override void OnLoad(params object[] parameters)
	{
		// Runs before base.OnLoad so that the controls already hold the stored values.
		OnSettingsLoaded(true);
		base.OnLoad(parameters);
	}

	private void OnSettingsLoaded(bool successful)
	{
		_musicSlider.value = _settingsController.MusicVolume;
		
		_effectSlider.value = _settingsController.EffectVolume;

		_noticeSwitch.SetValue(_settingsController.AllowPushNotifications);

		_autoCompleteSwitch.SetValue(_settingsController.AllowWarnings);
		
		_debugSwitch.SetValue(_logController.ShowDebugConsole);

		// Applies the stored language before the dropdown is built, so the CurrentLanguage used
		// for ordering below is the stored one.
		ChooseLanguage(_settingsController.Language);

		_langaugeDropdown.ClearOptions();

		// OrderBy puts the current language last, because false sorts before true, and Reverse
		// moves it to the top. Option 0 is therefore the active language, and the other languages
		// appear in reverse of their listed order.
		_langaugeDropdown.AddOptions(_localizationController.Languages
		   .OrderBy(x => x.Equals(_localizationController.CurrentLanguage)).Reverse().ToList());

		_langaugeDropdown.onValueChanged.AddListener(OnLanguageValueChanged);

		IsLoadingCompleted = true;
	}

	private void OnLanguageValueChanged(int index)
	{
		// The option text is passed as the language name, so dropdown labels must be names the
		// localization controller accepts.
		ChooseLanguage(_langaugeDropdown.options[index].text);
	}

	protected override void OnDispose()
	{
		_settingsController.SaveSettings();
	}

	#region -- external use -- 
	public void MuteSound(bool mute)
	{
		_settingsController.MuteSound(mute);
	}

	public void MuteMusic(bool mute)
	{
		_settingsController.MuteMusic(mute);
	}

	public void MuteEffects(bool mute)
	{
		_settingsController.MuteEffects(mute);
	}

	public void SetEffectVolume(float percent)
	{
		_settingsController.ChangeEffectVolume(percent);
	}

	public void SetMusicVolume(float percent)
	{
		_settingsController.ChangeMusicVolume(percent);
	}

	public void ChooseLanguage(string language)
	{
		_localizationController.CurrentLanguage = language;
		// Passes the controller's CurrentLanguage back rather than the argument, so the settings
		// store whatever value the localization controller kept after the assignment.
		_settingsController.ChangeLanguage(_localizationController.CurrentLanguage);
	}

	public void Logout()
	{
		_settingsController.Logout();
	}

	public void PushNotifications(bool activate)
	{
		// The null-conditional call makes this method, and GameWarnings below, do nothing while
		// Construct has not yet run.
		_settingsController?.PushNotifications(activate);
	}

	public void GameWarnings(bool activate)
	{
		_settingsController?.GameWarnings(activate);
	}

	public void SetDebugState(bool state)
	{
		_logController.ShowDebugConsole = state;
	}

	public void OpenLegalInfo()
	{
		Application.OpenURL(ExternalLinks.TermsOfService);
	}

	public void OpenHelpAndSupport()
	{
		Application.OpenURL(ExternalLinks.Valriren);
	}

	public void OpenYoutubeExternal()
	{
		Application.OpenURL(ExternalLinks.YouTube);
	}
	public void OpenInstagramExternal()
	{
		Application.OpenURL(ExternalLinks.Instagram);
	}
	public void OpenDiscordExternal()
	{
		Application.OpenURL(ExternalLinks.Discord);
	}
	public void OpenFacebookExternal()
	{
		Application.OpenURL(ExternalLinks.Facebook);
	}

	public void ResetGameData()
	{
		// Yes runs ResetGameData on the settings controller; No and the trailing empty delegate do
		// nothing.
		var positiveButton = NoticeButtonData.Factory.PositiveWithTickSetup(
		   ButtonTextId.Yes, _settingsController.ResetGameData);
		var negativeButton = NoticeButtonData.Factory.NegativeWithCrossSetup(ButtonTextId.No, delegate { });
		var signal = new NoticePopup.Signal(ScriptLocalization.Interface_Settings.resetDataPopup, negativeButton,
			positiveButton, delegate { });
		_signalBus.Fire(signal);
	}
	#endregion
}
