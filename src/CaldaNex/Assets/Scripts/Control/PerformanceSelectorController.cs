/*
 * Selects the sprite atlas name for interface icons; the active choice is always the HD sheet.
 */
using UnityEngine;

namespace CaldaNex.Assets.Scripts.Control
{
    public static class PerformanceSelectorController
    {
        public static string AtlasHD => "Interface4x";
        public static string AtlasSD => "Interface2x";

        public static string Atlas => AtlasHD;
    }
}
