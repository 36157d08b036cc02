/*
 * Stores saved login credentials in the iOS keychain. The list of usernames is kept under one key
 * built from the application identifier, joined with ';', and each password is kept under its own
 * key per username. The list is loaded at construction and rewritten after every Add and Remove,
 * and Clear deletes every password entry as well as the list key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FSG.iOSKeychain;
using CaldaNex.Interfaces;
using UnityEngine;
using Zenject;

namespace CaldaNex.Control
{
    public class CredentialController : ICredentialsController
    {
        private readonly string emails;
        private List<string> _userCredentials = new List<string>();

        [Inject]
        public CredentialController()
        {
            emails = Application.identifier + "_fg_emails";
            // A failed keychain read leaves an empty list instead of making construction fail.
            try
            {
                LoadCredentials();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                _userCredentials = new List<string>();
            }

            // Any credentials in the Android store are wiped on every construction, and errors
            // from that step are swallowed.
            try
            {
                AndroidCredentialController androidController = new AndroidCredentialController();
                if (androidController.HasSavedCredentials)
                {
                    androidController.Clear();
                }
            }
            catch (Exception)
            {
            }
        }

        public bool HasSavedCredentials => SavedCredentials != null && SavedCredentials.Length > 0;

        public string[] SavedCredentials
        {
            get { return _userCredentials.ToArray(); }
        }

        public void Add(string username, string password)
        {
            if (string.IsNullOrWhiteSpace(username))
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(password))
            {
                return;
            }

            // An existing username isn't listed twice, but its stored password is overwritten.
            if (!_userCredentials.Contains(username))
                _userCredentials.Add(username);

            SaveCredentials(username, password);
        }

        /// <summary>
        /// Blank or unknown usernames are ignored. Otherwise the password entry is deleted and the
        /// shortened list is saved.
        /// </summary>
        public void Remove(string username)
        {
            if (string.IsNullOrWhiteSpace(username))
            {
                return;
            }

            if (!_userCredentials.Contains(username))
                return;

            Keychain.DeleteValue("fg_" + username + "_email");
            _userCredentials.Remove(username);
            SaveCredentials();
        }

        /// <summary>
        /// password stays empty unless a caller is passed and the username is in the saved list.
        /// Apart from that check, the caller is not used.
        /// </summary>
        public void GetCredentials(string username, out string password,
            IAuthenticationController caller)
        {
            password = string.Empty;
            if (caller == null)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(username))
            {
                return;
            }

            if (!_userCredentials.Contains(username))
                return;

            password = Keychain.GetValue("fg_" + username + "_email");
        }

        public void Clear()
        {
            foreach (var username in _userCredentials)
            {
                Keychain.DeleteValue("fg_" + username + "_email");
            }

            _userCredentials.Clear();
            Keychain.DeleteValue(emails);
        }

        private void LoadCredentials()
        {
            var emailString = Keychain.GetValue(emails);
            if (string.IsNullOrWhiteSpace(emailString))
            {
                return;
            }

            // Splitting on ';' reverses the join done in SaveCredentials.
            _userCredentials = emailString.Split(';').ToList();
        }

        private void SaveCredentials(string email, string pass)
        {
            Keychain.SetValue("fg_" + email + "_email", pass);
            SaveCredentials();
        }

        private void SaveCredentials()
        {
            Keychain.SetValue(emails, string.Join(";", _userCredentials));
        }
    }
}
