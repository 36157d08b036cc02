/*
 * Interface-loading state that logs the user out through the injected authentication controller on
 * entry, before the base class logs entering.
 */
using CaldaNex;
using CaldaNex.Interfaces;
using Zenject;

namespace CaldaNex
{
public sealed class LogoutState : LoadInterfaceState {
    
    private IAuthenticationController _authController;

    [Inject]
    public void Construct(IAuthenticationController authController)
    {
        _authController = authController;
    }
    
    public override void Enter()
    {
        _authController.Logout();
        base.Enter();
    }
}
}
