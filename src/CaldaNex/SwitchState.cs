/*
 * Fires a ChangeViewSignal for targetState when the sibling Button is clicked. The listener is
 * added on enable and removed on disable, so it is not registered twice.
 */
using CaldaNex.Data.Signals;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex
{
	public class SwitchState : MonoBehaviour
	{
		public States targetState;
		[SerializeField]
		private string _parameters;

		private Button _button;
		private SignalBus _signalBus;
		
 
		
		[Inject]
		public void Construct(SignalBus signalBus)
		{
			_signalBus = signalBus;
		}

		private void OnEnable()
		{
			_button = GetComponent<Button>();

			if (_button != null)
			{
				_button.onClick.AddListener(Switch);
			}
		}

		private void OnDisable()
		{
			if (_button != null)
			{
				_button.onClick.RemoveListener(Switch);
			}
		}

		private void Switch()
		{
			// Null or empty parameters use the conversion from States; otherwise the parameters
			// travel with the signal.
			_signalBus.Fire(string.IsNullOrEmpty(_parameters) ? (ChangeViewSignal)targetState : new ChangeViewSignal(targetState, _parameters));
		}
	}
}
