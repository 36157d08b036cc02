/*
 * Calls Logout on the Zenject-injected authentication controller whenever OnLogout is invoked, so
 * Construct must run first.
 */
using CaldaNex.Interfaces;
using UnityEngine;
using Zenject;

namespace CaldaNex
{
    public class Logout : MonoBehaviour
    {
        private IAuthenticationController _authController;

        [Inject]
        public void Construct(IAuthenticationController authController)
        {
            _authController = authController;
        }

        public void OnLogout()
        {
            _authController.Logout();
        }
    }
}
