/*
 * Fires a TutorialSignal with the configured hook and auto-control flag each time the attached
 * FusionButton is clicked. This lets the tutorial flow react to that button.
 */
using CaldaNex.Data.FTUE;
using UnityEngine;
using Zenject;

namespace CaldaNex.UI.FTUE
{
	[RequireComponent(typeof(FusionButton))]
	public class TutorialButtonTrigger : MonoBehaviour
	{
		private FusionButton _button;
		
		[Inject]
		SignalBus _signalBus;

		[SerializeField] private TutorialHooks _trigger;
		[SerializeField] private bool _autoControl;

		void Awake()
		{
			_button = GetComponent<FusionButton>();
			_button.onClick.AddListener(TriggerMessage);
		}

		void TriggerMessage()
		{
			_signalBus.Fire(new TutorialSignal(_trigger, _autoControl));
		}
	}
}
