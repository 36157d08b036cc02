/*
 * Makes a click on the attached FusionButton skip the tutorial.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using Zenject;

namespace CaldaNex.UI.FTUE
{
	[RequireComponent(typeof(FusionButton))]
	public class SkipTutorialButton : MonoBehaviour
	{
		private CaldaNex.Interfaces.IFTUEController _ftueController;
		private FusionButton                            _button;

		[Inject]
		public void Construct(CaldaNex.Interfaces.IFTUEController ftueController)
		{
			this._ftueController = ftueController;
			this._button = GetComponent<FusionButton>();

			// Listeners are cleared first, so a repeated Construct leaves only one SkipTutorial
			// handler.
			this._button.onClick.RemoveAllListeners();
			this._button.onClick.AddListener(this._ftueController.SkipTutorial);
		}
	}
}
