/*
 * Locks the attached Selectable once, at injection, if a tutorial is running. With useExcluding,
 * it stays interactable only when the tutorial state equals _excluding. Outside a tutorial it is
 * left untouched, and nothing here changes it later.
 */
using CaldaNex.Control;
using CaldaNex.Interfaces;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex.UI.FTUE
{
	[RequireComponent(typeof(Selectable))]
	public class DisableSelectableInTutorial : MonoBehaviour
	{
		private IFTUEController _ftueController;
		private Selectable      _selectable;

		[SerializeField] bool       useExcluding;
		[SerializeField] ETutorialState _excluding;

		[Inject]
		public void Construct(IFTUEController ftueController)
		{
			_ftueController = ftueController;

			if (!_ftueController.TutorialIsInProgress)
			{
				return;
			}

			_selectable = GetComponent<Selectable>();

			if (useExcluding)
			{
				_selectable.interactable = _ftueController.TutorialState == _excluding;
			}
			else
			{
				_selectable.interactable = false;
			}
		}
	}
}
