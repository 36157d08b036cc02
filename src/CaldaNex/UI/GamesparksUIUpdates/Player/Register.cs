/*
 * Collects an email, a password and its confirmation, checks them in order, and on success passes
 * the current character name and the credentials to the account controller, then destroys its own
 * game object. Each failed check fires a signal on the Zenject signal bus. An empty or malformed
 * email, an empty password or a mismatch raises a toaster message, while the strength rules raise
 * a notice popup. Dependencies arrive through Construct, so RegisterUser must not run before
 * injection.
 */
using CaldaNex.Assets.Scripts.Data;
using CaldaNex.Interfaces;
using CaldaNex.UI.Popup;
using CaldaNex.UI.Toaster;
using I2.Loc;
using Sirenix.OdinInspector;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;
using Zenject;

namespace CaldaNex.UI.GamesparksUIUpdates.Player
{
    /// <summary>
    /// Controller to handle the registration
    /// </summary>
    public class Register : MonoBehaviour
    {
        #region properties

        [SerializeField, TabGroup("Registration")] private TMP_InputField _emailField;
        [SerializeField, TabGroup("Registration")] private TMP_InputField _passwordField;
        [SerializeField, TabGroup("Registration")] private TMP_InputField _verifyField;
        [SerializeField] private TextMeshProUGUI _userLabel;

        private IAccountManagementController _accController;
        private ICharacterController _characterController;
        private SignalBus _signalBus;
        #endregion

        #region zenject

        [Inject]
        public void Construct(ICharacterController characterController, IAccountManagementController accountManagement, SignalBus signalBus)
        {
            _characterController = characterController;
            _accController = accountManagement;
            _signalBus = signalBus;
        }

        public class Factory : PlaceholderFactory<Register>
        {
        }
        #endregion

        #region methods

        public void OpenTermsOfService()
        {
            Application.OpenURL(Assets.Scripts.Data.ExternalLinks.TermsOfService);
        }


        /// <summary>
        /// verify and send data to the account controller to register a new account
        /// </summary>
        public void RegisterUser()
        {
            // Each check stops at the first failure, so the player sees one message at a time; a
            // whitespace-only email counts as empty.
            if (string.IsNullOrWhiteSpace(_emailField.text))
            {
                _signalBus.Fire(new Toaster.Toaster.Signal(
                    ScriptLocalization.Errors.email_empty, true));
                return;
            }


            // A non-empty value that IsEmail rejects gets the invalid-format message rather than
            // the empty one.
            if (_emailField.text.IsEmail() is false)
            {
                _signalBus.Fire(new Toaster.Toaster.Signal(
                    ScriptLocalization.Errors.regex_invalid_email, true));
                return;
            }

            // VerifyPassword fires its own message, so nothing more is shown here on failure.
            if (VerifyPassword(_passwordField.text, _verifyField.text) is false)
            {
                return;
            }


            // The account name comes from the character controller, not from a field on this form,
            // and the form is destroyed right after the call without waiting for any result.
            _accController.RegisterPlayer(_characterController.Name, _emailField.text, _passwordField.text);
            Destroy(gameObject);
        }

        /// <summary>
        /// destroy the object
        /// </summary>
        public void Close()
        {
            Destroy(gameObject);
        }


        #endregion

        #region Verify Password
        /// <summary>
        /// check the password
        /// </summary>
        /// <param name="password"></param>
        /// <param name="verify"></param>
        /// <returns></returns>
        private bool VerifyPassword(string password, string verify)
        {
            // Each pattern only needs one match anywhere in the string. For example, "Abcdefg1"
            // has a digit, an upper-case letter, a lower-case letter and eight characters, so it
            // passes, while "abcdefg1" fails the upper-case check.
            var digitPattern = new Regex(@"[0-9]+");
            var upperCasePattern = new Regex(@"[A-Z]+");
            var lowerCasePattern = new Regex(@"[a-z]+");
            var minLengthPattern = new Regex(@".{8,}");

            // A whitespace-only password is not treated as empty here; it then fails the strength
            // rules because it has no digit.
            if (string.IsNullOrEmpty(password))
            {
                _signalBus.Fire(new Toaster.Toaster.Signal(
                    ScriptLocalization.Errors.empty_password, true));
                return false;
            }

            if (digitPattern.IsMatch(password) is false
                || upperCasePattern.IsMatch(password) is false
                || minLengthPattern.IsMatch(password) is false
                || lowerCasePattern.IsMatch(password) is false)
            {
                _signalBus.Fire(new NoticePopup.Signal(
                    ScriptLocalization.Errors.password_rules, Data.UI.ButtonTextId.Ok));
                return false;
            }

            // This is an exact ordinal comparison, so the confirmation must match in case and in
            // any surrounding spaces.
            if (password.Equals(verify) is false)
            {
                _signalBus.Fire(new Toaster.Toaster.Signal(
                    ScriptLocalization.Errors.passwords_not_matching, true));
                return false;
            }

            //password check passed and we can return true.
            return true;
        }
        #endregion
    }
}
