/*
 * Shows two stat labels side by side, each formatted as "stat: value" or hidden when either part
 * is missing.
 */
using TMPro;
using UnityEngine;

namespace CaldaNex.View.Inventory
{
    public class StatPair : MonoBehaviour
    {
        public TextMeshProUGUI leftStatValue;
        public TextMeshProUGUI rightStatValue;

        public void SetLeftStat(string stat, string value)
        {
            SetStat(leftStatValue, stat, value);
        }

        public void SetRightStat(string stat, string value)
        {
            SetStat(rightStatValue, stat, value);
        }

        private void SetStat(TextMeshProUGUI label, string stat, string value)
        {
            // A null or empty name or value hides the label; ("Attack", "12") shows "Attack: 12".
            if (string.IsNullOrEmpty(stat) || string.IsNullOrEmpty(value))
            {
                label.enabled = false;
            }
            else
            {
                label.enabled = true;
                label.text = string.Format("{0}: {1}", stat, value);
            }
        }
    }
}
