/*
 * Sets this element's height from its parent canvas's height and keeps its width. A canvas shorter
 * than 750 units gives a height of exactly 750. Otherwise the height is the canvas height minus
 * twice the offset, so with the default offset of 20 a 1080-unit canvas gives 1040.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

namespace CaldaNex.View.Formation
{
    public class UnitPopupBackgroundHeightSetter : MonoBehaviour
    {
        [SerializeField]
        private float _offset = 20;

        /// <summary>
        /// Runs on each enable, so the height follows the canvas size at the moment the element is
        /// shown.
        /// </summary>
        private void OnEnable()
        {
            RectTransform parentRectTransform = GetComponent<RectTransform>();

            parentRectTransform.sizeDelta = new Vector2(parentRectTransform.sizeDelta.x, parentRectTransform.GetParentCanvas().GetComponent<RectTransform>().sizeDelta.y < 750f ? 750f : parentRectTransform.GetParentCanvas().GetComponent<RectTransform>().sizeDelta.y - (_offset * 2));
        }
    }
}
