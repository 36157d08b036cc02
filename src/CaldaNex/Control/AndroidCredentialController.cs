/*
 * Keeps username and password pairs in memory, loaded at construction from the persistent "creds"
 * file and written back after each change. Storage has two layers: each key and value is
 * encrypted, the resulting dictionary is serialized to JSON, and that whole string is encrypted
 * again. Loading undoes the layers in reverse order. Blank usernames are ignored by every lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using CaldaNex.Extensions;
using CaldaNex.Interfaces;
using I2.Loc;
using Sirenix.Utilities;
using Zenject;

namespace CaldaNex.Control
{
    [Obsolete("Please use the CredentialController")]
    public class AndroidCredentialController : ICredentialsController
    {
        private readonly Dictionary<string, string> _userCredentials;

        /// <summary>
        /// Returns false for an empty store. SavedCredentials lists only the usernames, in
        /// dictionary order.
        /// </summary>
        public bool HasSavedCredentials => _userCredentials != null && _userCredentials.Count > 0;

        public string[] SavedCredentials => _userCredentials?.Select(e => e.Key).ToArray();

        [Inject]
        public AndroidCredentialController()
        {
            _userCredentials = new Dictionary<string, string>();

            LoadCredentials();
        }

        /// <summary>
        /// A blank username or password returns without saving. Otherwise any existing entry is
        /// removed and re-added, so each call leaves exactly one entry holding the latest password
        /// and then writes the file.
        /// </summary>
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

            // The expected behavior is to always have a valid password associated with a username, hence each time the user is registered/logged-in we need to update the associated password
            var data = _userCredentials.FirstOrDefault(e => e.Key == username);
            // When no key matches, FirstOrDefault on a dictionary yields a default pair with a
            // null Key, which fails this check.
            if (!string.IsNullOrWhiteSpace(data.Key))
            {
                _userCredentials.Remove(data.Key);
            }

            _userCredentials.Set(username, password);
            SaveCredentials();
        }

        public void Remove(string username)
        {
            if (string.IsNullOrWhiteSpace(username))
            {
                return;
            }

            var data = _userCredentials.FirstOrDefault(e => e.Key == username);
            if (!string.IsNullOrWhiteSpace(data.Key))
            {
                _userCredentials.Remove(data.Key);
            }

            // The file is rewritten even when the name wasn't stored.
            SaveCredentials();
        }

        /// <summary>
        /// The password stays empty on every early exit: a null caller, a blank username or an
        /// unknown name.
        /// </summary>
        public void GetCredentials(string username, out string password, IAuthenticationController caller)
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

            var data = _userCredentials.FirstOrDefault(e => e.Key == username);
            if (string.IsNullOrWhiteSpace(data.Key))
            {
                return;
            }

            password = data.Value;
        }

        public void Clear()
        {
            _userCredentials.Clear();
            SaveCredentials();
        }

        private void LoadCredentials()
        {
            if (PersistentStorage.HasFile(PersistentStorage.eFileType.Persistent, "creds", true))
            {
                var creds = PersistentStorage.LoadFile(PersistentStorage.eFileType.Persistent, "creds", true);

                try
                {
                    // The whole file is decrypted first, and then each entry is decrypted on its
                    // own. An exception while parsing the content deletes the file, so the store
                    // starts empty.
                    var decrypted = JsonConvert.DeserializeObject<Dictionary<string, string>>(Decrypt(creds));
                    decrypted?.ForEach(cred =>
                    {
                        // Null keys or values are skipped instead of being stored.
                        if (cred.Key != null && cred.Value != null)
                        {
                            _userCredentials.Set(Decrypt(cred.Key), Decrypt(cred.Value));
                        }
                    });
                }
                catch (Exception)
                {
                    PersistentStorage.DeleteFile(PersistentStorage.eFileType.Persistent, "creds", false);
                }
            }
        }

        private void SaveCredentials()
        {
            var creds = new CredentialContainer();

            // The capacity is taken from the current number of usernames.
            creds.Creds = new Dictionary<string, string>(SavedCredentials.Length);
            _userCredentials.ForEach(cred =>
            {
                creds.Creds.Set(Encrypt(cred.Key), Encrypt(cred.Value));
            });

            PersistentStorage.SaveFile(PersistentStorage.eFileType.Persistent, "creds", Encrypt(JsonConvert.SerializeObject(creds.Creds)), true);
        }

        /// <summary>
        /// Any exception from the encryptor becomes an empty string instead of propagating; Decrypt
        /// below works the same way.
        /// </summary>
        private static string Encrypt(string input)
        {
            try
            {
                return Encryptor.EncryptString(input);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        private static string Decrypt(string input)
        {
            try
            {
                return Encryptor.DecryptString(input);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        [Serializable]
        private class CredentialContainer
        {
            public Dictionary<string, string> Creds { get; set; }
        }
    }
}
