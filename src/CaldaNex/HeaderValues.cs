/*
 * Serializable set of switches that a view sends to pick which header parts are shown. Reload is a
 * property and is not serialized; when it is set, the receiver re-applies the last values it
 * stored instead of these.
 */
using System;
using CaldaNex;
using UnityEngine;
using UnityEngine.Serialization;

namespace CaldaNex
{
    [Serializable]
    public class HeaderValues
    {
        [FormerlySerializedAs("ShowBack")]
        [SerializeField]
        public bool ShowHomeButton;

        [FormerlySerializedAs("ShowHome")]
        [SerializeField]
        public bool ShowMenuBurger;

        [SerializeField]
        public bool HideHeader;

        [SerializeField]
        public bool ShowHelp;

        [SerializeField]
        public bool ShowCurrencies;

        [SerializeField]
        public bool ShowSettings;

        [SerializeField] public bool ShowPlayerInfo;

        public bool Reload { get; set; }
    }
}
