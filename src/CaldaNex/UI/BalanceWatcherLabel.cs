/*
 * Shows the character's sparks and credits balances in two text labels, formatted by
 * LocalizationHelper. The injected character controller supplies both the balances and the change
 * event. On each enable the labels are refreshed, then the component subscribes to that event.
 * Each later character change refreshes them again. Disabling or destroying the component removes
 * the handler.
 */
using CaldaNex.Data.Common;
using CaldaNex.Extensions;
using CaldaNex.Interfaces;
using System;
using TMPro;
using UnityEngine;
using Zenject;

namespace CaldaNex.UI
{
    public class BalanceWatcherLabel : MonoBehaviour
    {
        /// <summary>
        /// Set only by injection; until then the enable and disable hooks return without doing
        /// anything.
        /// </summary>
        private ICharacterController _characterController;

        public bool showCredits = true;

        public bool showSparks = true;

        public TextMeshProUGUI sparks;

        public RectTransform sparksObject;

        public TextMeshProUGUI credits;

        public RectTransform creditsObject;

        [Inject]
        public void Construct(
            ICharacterController characterController)
        {
            _characterController = characterController;
        }

        public void OnEnable()
        {
            // OnEnable can run before Construct, so a null controller means there is nothing to
            // read or subscribe to yet.
            if (_characterController == null)
            {
                return;
            }

            // Refreshes right away so the labels are current when shown, not only after the next
            // change event.
            UpdateLabel(_characterController?.Balances);

            // Subscribed on every enable and removed on every disable.
            _characterController.OnCharacterChanged += OnCharacterChanged;
        }

        public void OnDisable()
        {
            if (_characterController == null)
            {
                return;
            }

            _characterController.OnCharacterChanged -= OnCharacterChanged;
        }

        /// <summary>
        /// Removing the handler again after OnDisable is harmless, since removing a delegate that
        /// is not subscribed does nothing.
        /// </summary>
        public void OnDestroy()
        {
            if (_characterController == null)
            {
                return;
            }

            _characterController.OnCharacterChanged -= OnCharacterChanged;
        }

        private void OnCharacterChanged(object sender, EventArgs e)
        {
            UpdateLabel(_characterController.Balances);
        }

        private void UpdateLabel(GSBalance balance)
        {
            // A missing balance is replaced by a fresh GSBalance, so the labels show its default
            // values rather than throwing.
            if (balance == null)
                balance = new GSBalance();

            sparks.text = LocalizationHelper.FormatBalanceNumber(balance.Sparks);
            credits.text = LocalizationHelper.FormatBalanceNumber(balance.Credits);
        }
    }
}
