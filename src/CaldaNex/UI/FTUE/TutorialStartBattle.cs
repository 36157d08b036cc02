/*
 * Starts the tutorial battle from a click. It first fires TutorialSignal Start_Battle with auto
 * control on, so listeners react before the battle loads, then loads the tutorial battle with the
 * current squad.
 */
using CaldaNex.Data.FTUE;
using CaldaNex.Interfaces;
using UnityEngine;
using Zenject;

namespace CaldaNex.UI.FTUE
{
	public class TutorialStartBattle : MonoBehaviour
	{
		private IBattleController _battleController;
		private ISquadController _squadController;
		
		private SignalBus _signalBus;

		
		[Inject]
		public void Construct(IBattleController battleController, SignalBus signalBus, ISquadController squadController)
		{
			_squadController = squadController;
			_battleController = battleController;
			_signalBus = signalBus;
		}
		
		public void OnClick()
		{
			_signalBus.Fire(new TutorialSignal(TutorialHooks.Start_Battle, true));
			
			_battleController.LoadTutorialBattle(_squadController.CurrentSquad);
		}
	}
}
