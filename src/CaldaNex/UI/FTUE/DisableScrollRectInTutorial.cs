/*
 * Turns off scrolling on the attached ScrollRect while a tutorial is in progress, and turns it
 * back on otherwise. The controller is checked again each time the object is enabled.
 */
using CaldaNex.Interfaces;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex.UI.FTUE
{
	[RequireComponent(typeof(ScrollRect))]
	public class DisableScrollRectInTutorial : MonoBehaviour
	{
		private IFTUEController _ftueController;
		private ScrollRect      _scrollRect;

		[Inject]
		public void Construct(IFTUEController ftueController)
		{
			_ftueController = ftueController;
			_scrollRect = GetComponent<ScrollRect>();
		}

		void OnEnable()
		{
			_scrollRect.enabled = !_ftueController.TutorialIsInProgress;
		}
	}
}
