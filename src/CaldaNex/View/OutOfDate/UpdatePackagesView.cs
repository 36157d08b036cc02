/*
 * Runs the package version check as soon as the view loads, then picks the next view from the
 * sign-in reply that OnLoad keeps. Construct is called by injection before OnLoad, and OnLoad
 * expects that reply as its first parameter.
 */
using CaldaNex.Data.Responses;
using CaldaNex.Data.Signals;
using CaldaNex.Interfaces;
using Zenject;

namespace CaldaNex.View.OutOfDate
{
    /// <summary>
    /// Checks the asset packages, then goes on to account loading for a player whose account exists,
    /// or to the login screen.
    /// </summary>
    public class UpdatePackagesView : BaseView
    {
        private IUpdatePackagesController _updatePackagesController;
        private SignalBus _signalBus;
        private CustomAuthenticationResponse _authData;

        [Inject]
        public void Construct(IUpdatePackagesController updatePackagesController, SignalBus signalBus)
        {
            _updatePackagesController = updatePackagesController;
            _signalBus = signalBus;
        }

        protected override void OnLoad(params object[] parameters)
        {
            _authData = (CustomAuthenticationResponse)parameters[0];
            _updatePackagesController.CheckPakageVersions(OnPackagesChecked);
        }

        private void OnPackagesChecked(UpdateClientPackages packages)
        {
            // A reply without PlayerFlags counts as an account not yet created, so the player is
            // sent to Login rather than AccountLoadData.
            bool accountCreated = _authData.PlayerFlags != null && _authData.PlayerFlags.AccountCreated;
            _signalBus.Fire(new ChangeViewSignal(accountCreated ? States.AccountLoadData : States.Login));
        }
    }
}
