/*
 * Reports package-version status asynchronously. `CheckPakageVersions` starts a coroutine that
 * waits 0.2 seconds and then calls back with a result that always says the packages are current.
 */
using System;
using MovementEffects;
using CaldaNex.Interfaces;
using CaldaNex.View.OutOfDate;
using System.Collections.Generic;
using Zenject;

namespace CaldaNex.Control
{
	public class UpdatePackagesController : IUpdatePackagesController
	{
        private ICoroutineController _coroutineController;

		/// <summary>
		/// This is method injection: `Construct` must run before `CheckPakageVersions`, or the
		/// coroutine runner is null.
		/// </summary>
		[Inject]
        public void Construct(ICoroutineController coroutineController)
        {
            _coroutineController = coroutineController;
        }
        
		private bool CheckIfLatestVersion()
		{
			return true;
		}

		public void CheckPakageVersions(Action<UpdateClientPackages> correctVersion)
		{
			_coroutineController.RunCoroutine(RunCheck(correctVersion));
		}

		private IEnumerator<float> RunCheck(Action<UpdateClientPackages> correctVersion)
		{
			yield return Timing.WaitForSeconds(.2f);

			correctVersion?.Invoke(new UpdateClientPackages(CheckIfLatestVersion()));
		}
	}
}
