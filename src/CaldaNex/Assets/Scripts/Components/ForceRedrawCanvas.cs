/*
 * Adds an inspector button that makes Unity rebuild the layout and geometry of all canvases at
 * once.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace CaldaNex.Assets.Scripts.Components
{
    public class ForceRedrawCanvas : MonoBehaviour
    {
        [Button("Redraw")]
        public void Redraw()
        {
            Canvas.ForceUpdateCanvases();
        }
    }
}
