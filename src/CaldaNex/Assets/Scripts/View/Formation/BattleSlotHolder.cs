/*
 * Keeps a slot's root object and a list of placement icon renderers, and switches all the
 * renderers on or off together. Null entries in the list are skipped.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CaldaNex.Assets.Scripts.View.Formation
{
    class BattleSlotHolder : MonoBehaviour
    {
        public GameObject holder;
        public List<MeshRenderer> placementIcons;

        /// <summary>
        /// Only each renderer's enabled flag changes, so the icon objects stay active and only stop
        /// or start drawing.
        /// </summary>
        public void EnablePlacementIcons()
        {
            foreach (var icon in placementIcons)
            {
                if (icon == null)
                    continue;

                icon.enabled = true;
            }
        }

        public void DisablePlacementIcons()
        {
            foreach (var icon in placementIcons)
            {
                if (icon == null)
                    continue;

                icon.enabled = false;
            }
        }
    }
}
