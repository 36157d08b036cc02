/*
 * Turns a button into press-and-hold confirmation. UISelectableExtension's press, held and release
 * events drive a slider that fills over _confirmTime seconds and a canvas group that fades in on
 * press. When the fill reaches its end, OnConfirm fires once per hold, and release resets the
 * timer and fires OnReleaseButtonEvent. Fading out lowers the graphics' alpha and drains the
 * slider in a coroutine, unless a new held event sets _breaker and stops the drain. Each handler
 * returns early while the button is not interactable.
 */
using System.Collections;
using Sirenix.Utilities;
using UnityEngine.UI.Extensions;
using EventSystems =  UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CaldaNex
{
    [RequireComponent(typeof(FusionButton), typeof(UISelectableExtension))]
	public class HoldToConfirm : MonoBehaviour
	{
		[SerializeField]
		private Slider _slider;
		[SerializeField]
		private UISelectableExtension _uiSelectable;
		[SerializeField]
		private FusionButton _button;
		[SerializeField]
		private CanvasGroup _canvasGroup;
		[SerializeField]
		private float _alphaFadeInTime = 0.2f;
		[SerializeField]
		private float _alphaFadeOutTime = 0.5f;
		[SerializeField]
		private float _confirmTime = 0.25f;

		[SerializeField] public ConfirmButtonEvent OnConfirm;
		public PressButtonEvent OnPressButtonEvent;
		public ReleaseButtonEvent OnReleaseButtonEvent;

		/// <summary>
		/// All Graphic components under the canvas group, faded together with CrossFadeAlpha.
		/// </summary>
		private Graphic[] _graphics;

		private float _time;
		/// <summary>
		/// Set by each held event so a running drain coroutine exits early; cleared on confirm so
		/// that fade can complete.
		/// </summary>
		private bool _breaker;
		private bool _holding;
		private bool _isConfirmed;
		
		private Button _buttonComponent;
		public bool Holding => _holding;

		[System.Serializable]
		public class ConfirmButtonEvent : UnityEvent<bool> { }
		[System.Serializable]
		public class PressButtonEvent : UnityEvent<bool> { }
		[System.Serializable]
		public class ReleaseButtonEvent : UnityEvent<bool> { }

		public void Awake()
		{
			_uiSelectable.OnButtonHeld.AddListener(OnHold);
			_uiSelectable.OnButtonRelease.AddListener(OnRelease);
			_uiSelectable.OnButtonPress.AddListener(OnPress);
			
			_graphics = _canvasGroup.gameObject.GetComponentsInChildren<Graphic>();
			_slider.minValue = 0f;
			_slider.maxValue = 1f;
			_slider.value = 0f;
			_slider.wholeNumbers = false;
			_canvasGroup.alpha = 0f;
			_breaker = false;
			_holding = false;
			// A zero-duration fade hides the graphics immediately at startup.
			_graphics.ForEach(x => x.CrossFadeAlpha(0f, 0f, true));
			_buttonComponent = GetComponent<Button>();
		}

		private void OnPress(EventSystems.PointerEventData.InputButton argument)
		{
            if (!_buttonComponent.interactable)
                return;
			_time = 0f;
			_isConfirmed = false;
			_holding = true;
			OnPressButtonEvent?.Invoke(true);
			FadeIn();
		}

		private void OnHold(EventSystems.PointerEventData.InputButton argument)
		{
            if (!_buttonComponent.interactable)
                return;

			_breaker = true;
			_holding = true;
			// After confirmation, further held events only keep _holding true until release clears
			// _isConfirmed.
			if (_isConfirmed)
			{
				return;
			}
			_time += Time.deltaTime;
			// Fill ratio, e.g. 0.1 s held with a _confirmTime of 0.25 gives 0.4.
			_slider.value = _time / _confirmTime;
			if (_time >= _confirmTime)
			{
				OnConfirm?.Invoke(true);
				_isConfirmed = true;
				_breaker = false;
				FadeOut();
			}
		}

		private void OnRelease(EventSystems.PointerEventData.InputButton argument)
		{
            if (!_buttonComponent.interactable)
                return;

			_time = 0f;
			_holding = false;
			_isConfirmed = false;
			OnReleaseButtonEvent?.Invoke(true);
			FadeOut();
		}

		private void FadeOut()
		{
			_graphics.ForEach(x => x.CrossFadeAlpha(0f, _alphaFadeOutTime, false));
			if (gameObject.activeInHierarchy)
			{
				StartCoroutine(Fade());
			}
			else
			{
				// Coroutines cannot start on an inactive object, so the group is hidden at once
				// instead.
				_canvasGroup.alpha = 0f;
			}
		}

		private void FadeIn()
		{
			_graphics.ForEach(x => x.CrossFadeAlpha(1f, _alphaFadeInTime, false));
			_slider.value = 0f;
			_canvasGroup.alpha = 1f;
		}

		private IEnumerator Fade()
		{
			while (!_breaker && _slider.value > 0f)
			{
				// Drains at 1/_alphaFadeOutTime per second, so a full slider empties in
				// _alphaFadeOutTime seconds (0.5 by default).
				_slider.value -= 1.0f / _alphaFadeOutTime * Time.deltaTime;
				yield return 0f;
			}

			_canvasGroup.alpha = 0f;
		}
	}
}
