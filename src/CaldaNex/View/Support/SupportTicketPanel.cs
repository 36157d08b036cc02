/*
 * Collects a support ticket from input fields assigned in the inspector and sends it through the
 * support controller. The SubmitTicket overload used depends on which fields are assigned: name
 * and subject, name only, or no name field. The submit button's ButtonMeta is made
 * non-interactable while the request is pending and interactable again in OnComplete. Only a
 * successful result hides the panel and clears its fields.
 */
using System;
using CaldaNex.Interfaces;
using CaldaNex.UI.Button;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex.View.Support
{
    public class SupportTicketPanel : MonoBehaviour
    {
        private ISupportController _supportController;
        private IAccountManagementController _accountManagementController;

        #region Inspector Fields

        [SerializeField]
        private Button submitButton;

        [SerializeField]
        private TMP_Dropdown dropdownOptions;

        [SerializeField]
        private TMP_InputField subjectField;

        [SerializeField]
        private TMP_InputField commentField;

        [SerializeField]
        private TMP_InputField nameField;
        
        [SerializeField]
        private TMP_InputField emailField;

        #endregion

        [Inject]
        public void Construct(
                ISupportController supportController,
                IAccountManagementController accountManagementController
        )
        {
            _supportController = supportController;
            _accountManagementController = accountManagementController;
        }

        public void Show()
        {
            // The email field is shown only when no account email is known. A null anywhere in the
            // chain counts as unknown.
            emailField.gameObject.SetActive(string.IsNullOrEmpty(_accountManagementController?.Account?.PlayerDocument?.PlayerEmail?.Email));
            gameObject.SetActive(true);
        }

        public void SubmitTicket()
        {
            // Unity's bool conversion is false for unassigned or destroyed objects, so these
            // checks choose the branch by which fields the panel actually has.
            if (nameField && subjectField)
            {
                // ButtonMeta is optional. Without it, the button stays interactable while the
                // request is pending.
                if (submitButton.GetComponent<ButtonMeta>() != null)
                {
                    submitButton.GetComponent<ButtonMeta>().IsInteractable = false;
                }
                
                _supportController.SubmitTicket(subjectField.text, commentField.text, dropdownOptions.value, OnComplete);
                return;
            }
            
            if (nameField)
            {
                if ( submitButton.GetComponent<ButtonMeta>() != null)
                {
                    submitButton.GetComponent<ButtonMeta>().IsInteractable = false;
                }

                // Reached only when the subject field is missing, so no subject is sent.
                _supportController.SubmitTicket(null, commentField.text, dropdownOptions.value, nameField.text, OnComplete);
                return;
            }

            // Reached only when the name field is missing, so an empty name is sent below.
            if (submitButton.GetComponent<ButtonMeta>() != null)
            {
                submitButton.GetComponent<ButtonMeta>().IsInteractable = false;
            }

            // Prefers the account's email and falls back to the typed field, which Show displays
            // only when the account has no email.
            string email = string.IsNullOrEmpty(_accountManagementController?.Account?.PlayerDocument?.PlayerEmail?.Email)
                ? emailField.text
                : _accountManagementController.Account.PlayerDocument?.PlayerEmail.Email;
                
            _supportController.SubmitTicket(subjectField.text, commentField.text, dropdownOptions.value, String.Empty, email,
                OnComplete
            );
        }

        /// <summary>
        /// Re-enables the button on both outcomes. On failure the panel stays open with its typed
        /// text kept.
        /// </summary>
        private void OnComplete(bool successful)
        {
            if (successful)
            {
                CloseTicketPanel();
            }

            if (submitButton.GetComponent<ButtonMeta>() != null )
            {
                submitButton.GetComponent<ButtonMeta>().IsInteractable = true;
            }
        }

        public void CloseTicketPanel()
        {
            HideTicket(gameObject, nameField, emailField, subjectField, commentField);
        }

        /// <summary>
        /// Unlike Show, leaves the email field's visibility as it was.
        /// </summary>
        public void ShowTicket()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Works only on its arguments. The panel is always deactivated, and each unassigned field
        /// is skipped instead of cleared.
        /// </summary>
        private static void HideTicket(
                GameObject aTicketPanel,
                TMP_InputField aName,
                TMP_InputField aEmail,
                TMP_InputField aSubject,
                TMP_InputField aComment
        )
        {
            aTicketPanel.SetActive(false);
            if (aName)
            {
                aName.text = String.Empty;
            }

            if (aEmail)
            {
                aEmail.text = String.Empty;
            }

            if (aSubject)
            {
                aSubject.text = String.Empty;
            }

            if (aComment)
            {
                aComment.text = String.Empty;
            }
        }
    }
}
