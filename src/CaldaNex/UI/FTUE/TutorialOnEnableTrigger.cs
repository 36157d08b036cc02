/*
 * Fires a TutorialSignal with the configured hook and auto-control flag every time this object is
 * enabled.
 */
using CaldaNex.Data.FTUE;
using UnityEngine;
using Zenject;

namespace CaldaNex.UI.FTUE
{
	public class TutorialOnEnableTrigger : MonoBehaviour
	{
		[Inject]
		SignalBus _signalBus;

		[SerializeField] private TutorialHooks _trigger;
		[SerializeField] private bool _autoControl;
		void OnEnable()
		{
			_signalBus.Fire(new TutorialSignal(_trigger, _autoControl));
		}
	}
}
