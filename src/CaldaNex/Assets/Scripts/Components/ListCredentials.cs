/*
 * Fills the attached dropdown with the saved credentials from the injected controller, followed by
 * a localized add-account entry. Construct does the first fill after injection, and Refresh can be
 * called again to rebuild the list.
 */
using System.Linq;
using CaldaNex.Interfaces;
using I2.Loc;
using TMPro;
using UnityEngine;
using Zenject;

namespace CaldaNex.Assets.Scripts.Components
{
    [RequireComponent(typeof(TMP_Dropdown))]
    public class ListCredentials: MonoBehaviour
    {
        private ICredentialsController _credentialsController;
        private TMP_Dropdown _dropdown;

        [Inject]
        public void Construct(ICredentialsController credentialsController)
        {
            _credentialsController = credentialsController;
            _dropdown = GetComponent<TMP_Dropdown>();
            Refresh();
        }

        public void Refresh()
        {
            _dropdown.ClearOptions();
            var options = _credentialsController.SavedCredentials.ToList();
            // The add-account entry is appended after the saved entries, so it is always the last
            // option in the dropdown.
            LocalizedString addAccount = "Interface/Settings/addAccount";
            options.Add(addAccount);
            _dropdown.AddOptions(options);
        }
    }
}
