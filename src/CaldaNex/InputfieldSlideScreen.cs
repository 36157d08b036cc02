/*
 * Holds a canvas reference, an active flag and a child RectTransform.
 */
using UnityEngine;

namespace CaldaNex
{
    public class InputfieldSlideScreen : MonoBehaviour
    {
        public Canvas canvas;

        public bool InputFieldActive;

        public RectTransform childRectTransform;
    }
}
