/*
 * Shows the header XP panel, which slides between two positions with LeanTween and displays
 * current XP, next-level XP and a progress fraction from ICharacterController. Zenject calls
 * Construct and then Initialize, which subscribes to five signal types; Dispose removes the same
 * five. A toggle slides the panel in and schedules a hide after _hideTweenDuration. XP and level
 * signals cancel pending tweens and refresh the labels, and a view change hides the panel. The
 * three LTDescr fields hold tweens in flight so they can be cancelled.
 */
using System;
using CaldaNex.Data.Characters;
using CaldaNex.Data.FTUE;
using CaldaNex.Data.Player;
using CaldaNex.Data.Signals;
using CaldaNex.Interfaces;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex.View.Header
{
	public class XPBar : MonoBehaviour, IInitializable, IDisposable
	{
		[SerializeField, TabGroup("Reference", order: 0)] private RectTransform _rectTransform;
		[SerializeField, TabGroup("Reference", order: 0)] private Slider _progressBarSlider;
		[SerializeField, TabGroup("Reference", order: 0)] private TextMeshProUGUI _currentXPLabel;
		[SerializeField, TabGroup("Reference", order: 0)] private TextMeshProUGUI _nextLevelXPLabel;
		[SerializeField, TabGroup("Reference", order: 0)] private Image _xpIconImage;
		[SerializeField, TabGroup("Move Tween", order: 0)] private Vector2 _moveSourcePosition;
		[SerializeField, TabGroup("Move Tween", order: 0)] private Vector2 _moveDestinationPosition;
		[SerializeField, TabGroup("Move Tween", order: 0)] private float _moveTweenDuration;
		[SerializeField, TabGroup("Hide Tween", order: 0)] private float _hideTweenDuration = 3.0f;
		[SerializeField, TabGroup("XP Icon Tween", order: 0)] private Color _xpIconNormalColor;
		[SerializeField, TabGroup("XP Icon Tween", order: 0)] private Color _xpIconHighlightedColor;
		[SerializeField, TabGroup("XP Icon Tween", order: 0)] private float _xpIconColorChangeTweenDuration;
		[SerializeField, TabGroup("Progress Bar Fill Tween", order: 0)] private float _progressBarFillTweenDuration;
		
		private ICharacterController _characterController;
		private FloatingXP.Factory _floatingXpFactory;
		private SignalBus _signalBus;
		/// <summary>
		/// Turns true as soon as Show starts but false only when the hide tween completes, so it
		/// still reads true while the panel is sliding out.
		/// </summary>
		private bool _isVisible;
		private LTDescr _delayedHideCall;
		private LTDescr _hideTween;
		private LTDescr _showTween;

		[Inject]
		public void Construct
		(
			ICharacterController characterController,
			FloatingXP.Factory floatingXpFactory,
			SignalBus signalBus
		)
		{
			_characterController = characterController;
			_floatingXpFactory = floatingXpFactory;
			_signalBus = signalBus;
		}
		
		public void Initialize()
		{
			_signalBus.Subscribe<ToggleXPBarSignal>(Toggle);
			_signalBus.Subscribe<CharacterData>(OnCharacterDataSignalReceived);
			_signalBus.Subscribe<CharacterLeveledUpSignal>(OnCharacterLeveledUpSignalReceived);
			_signalBus.Subscribe<CharacterXpChangedSignal>(OnCharacterXpChangedSignalReceived);
			_signalBus.Subscribe<ViewChangedSignal>(OnViewChangedSignalReceived);
		}
		
		public void Dispose()
		{
			_signalBus.Unsubscribe<ToggleXPBarSignal>(Toggle);
			_signalBus.Unsubscribe<CharacterData>(OnCharacterDataSignalReceived);
			_signalBus.Unsubscribe<CharacterLeveledUpSignal>(OnCharacterLeveledUpSignalReceived);
			_signalBus.Unsubscribe<CharacterXpChangedSignal>(OnCharacterXpChangedSignalReceived);
			_signalBus.Unsubscribe<ViewChangedSignal>(OnViewChangedSignalReceived);
		}

		private void Start()
		{
			// Initial visibility comes from the scene state, since Show has not run yet.
			_isVisible = gameObject.activeInHierarchy;
			PopulateCurrentXpLabel(_characterController.Xp);
			PopulateNextLevelXpLabel(_characterController.NextLevelRequiredXp);
			PopulateProgressBar(GetProgressionPercentage());
		}

		/// <summary>
		/// Both pending processes are cancelled first. Cancelling a running hide invokes its
		/// completion, which deactivates the panel and clears _isVisible. So a toggle during a
		/// slide-out finishes the hide at once and then shows the panel again.
		/// </summary>
		private void Toggle()
		{
			CancelHideProcess();
			CancelShowProcess();
			if (_isVisible)
			{
				Hide();
			}
			else
			{
				Show(() =>
				{
					// Here _hideTweenDuration is the wait before the automatic hide starts, not
					// the length of a tween. The hide itself runs over _moveTweenDuration.
					_delayedHideCall = LeanTween.delayedCall(_hideTweenDuration, () =>
					{
						Hide();
					});
				});
			}
		}

		/// <summary>
		/// This is the only signal handler that also refreshes the slider; the other handlers
		/// update only the labels.
		/// </summary>
		private void OnCharacterDataSignalReceived(CharacterData obj)
		{
			PopulateCurrentXpLabel(_characterController.Xp);
			PopulateNextLevelXpLabel(_characterController.NextLevelRequiredXp);
			PopulateProgressBar(GetProgressionPercentage());
		}

		private void OnCharacterLeveledUpSignalReceived(CharacterLeveledUpSignal obj)
		{
			// Cancelling here also drops a scheduled automatic hide, so a panel that was shown
			// stays visible until it is toggled again or the view changes.
			CancelHideProcess();
			CancelShowProcess();
			
			PopulateCurrentXpLabel(_characterController.Xp);
			PopulateNextLevelXpLabel(_characterController.NextLevelRequiredXp);
		}

		private void OnCharacterXpChangedSignalReceived(CharacterXpChangedSignal obj)
		{
			// Same cancellation as on level-up: a show in progress stops where it is without
			// scheduling its auto-hide, and a hide in progress completes at once.
			CancelHideProcess();
			CancelShowProcess();
			
			PopulateCurrentXpLabel(_characterController.Xp);
			PopulateNextLevelXpLabel(_characterController.NextLevelRequiredXp);
		}

		private void OnViewChangedSignalReceived(ViewChangedSignal signal)
		{
			// Hiding is skipped when the panel is already hidden, so no move tween starts on an
			// inactive object.
			if (_isVisible)
			{
				Hide();
			}
		}

		private void Show(Action callback = null)
		{
			// The object is activated before the tween starts so the slide-in is visible from its
			// first frame.
			_rectTransform.gameObject.SetActive(true);
			_isVisible = true;
			
			_showTween = LeanTween.move(_rectTransform, _moveDestinationPosition, _moveTweenDuration).setOnComplete(() =>
				{
					_showTween = null;
					// The callback runs only if the show tween completes, not when
					// CancelShowProcess stops it.
					callback?.Invoke();
				});
		}

		private void Hide(Action callback = null)
		{
			// The panel is deactivated and _isVisible cleared only in the completion, so it stays
			// active while sliding out.
			_hideTween = LeanTween.move(_rectTransform, _moveSourcePosition, _moveTweenDuration).setOnComplete(() =>
			{
				_rectTransform.gameObject.SetActive(false);
				_isVisible = false;
				_delayedHideCall = null;
				_hideTween = null;
				callback?.Invoke();
			});
		}

		private void CancelShowProcess()
		{
			if (_showTween != null)
			{
				// Passing false skips the completion, so the panel keeps its partial position and
				// no auto-hide gets scheduled.
				LeanTween.cancel(_showTween.uniqueId, false);
				_showTween = null;
			}
		}

		private void CancelHideProcess()
		{
			if (_hideTween != null)
			{
				// Passing true runs the hide's completion, which deactivates the panel immediately
				// wherever it had slid to.
				LeanTween.cancel(_hideTween.uniqueId, true);
				_hideTween = null;
			}

			if (_delayedHideCall != null)
			{
				LeanTween.cancel(_delayedHideCall.uniqueId, false);
				_delayedHideCall = null;
			}
		}
		
		private void PopulateCurrentXpLabel(float xp)
		{
			// XP is formatted with the numeric format string supplied by I2 Localization.
			_currentXPLabel.text = xp.ToString(I2.Loc.ScriptLocalization.Parameter.balanceFormat);
		}
		
		private void PopulateNextLevelXpLabel(float nextLevelXp)
		{
			_nextLevelXPLabel.text = nextLevelXp.ToString(I2.Loc.ScriptLocalization.Parameter.balanceFormat);
		}

		private void PopulateProgressBar(float percentage)
		{
			_progressBarSlider.value = percentage;
		}
		
		private float GetProgressionPercentage()
		{
			// The division is done in double, for example 250 over 1000 gives 0.25. A zero
			// requirement does not throw: it yields infinity, or NaN when Xp is also zero.
			return (float)((double)_characterController.Xp / _characterController.NextLevelRequiredXp);
		}
	}
}
