/*
 * Owns a list of tabs, links each tab to itself in Start, and on a click activates the clicked tab
 * and deactivates the others.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CaldaNex.UI.Tab
{
    public class TabContainer : MonoBehaviour
    {
        public List<Tab> Tabs;

        void Start()
        {
            Tabs.ForEach(x => x.Initialize(this));
        }

        public void HandleTabClick(Tab clickedTab)
        {
            foreach (Tab tab in Tabs)
            {
                if (tab != clickedTab)
                {
                    // Tabs not active in the hierarchy are skipped, so they keep their current
                    // visuals.
                    if(tab.gameObject.activeInHierarchy)
                        tab.Deactivate();
                }
                else
                {
                    tab.Activate();
                }
            }
        }
    }
}
