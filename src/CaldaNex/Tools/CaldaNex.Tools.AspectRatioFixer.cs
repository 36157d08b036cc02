using UnityEngine;
using UnityEngine.UI;

namespace CaldaNex.Tools
{
    /// <summary>
    /// This is a helper class for the component AspectRatioFitter. This class will fix the aspect ratio of the attached
    /// object to the current view height and width.
    /// </summary>
    [RequireComponent(typeof(AspectRatioFitter))]
    [ExecuteInEditMode]
    public class AspectRatioFixer : MonoBehaviour
    {
        [SerializeField]
        private bool _update;

        private void OnEnable()
        {
            Limit();
        }

        private void OnValidate()
        {
            Limit();
        }

        /// <summary>
        /// Follows the screen every frame only while _update is set; otherwise it follows only on
        /// enable and on inspector edits.
        /// </summary>
        private void Update()
        {
            if (_update)
            {
                Limit();
            }
        }

        private void Limit()
        {
            AspectRatioFitter aspectRatioFitter = GetComponent<AspectRatioFitter>();
            // Runs in edit mode as well; when the screen height is zero the division gives
            // infinity or NaN.
            float aspect = (float)Screen.width / Screen.height;
            aspectRatioFitter.aspectRatio = aspect;
        }
    }
}
