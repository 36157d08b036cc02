using UnityEngine;
using UnityEngine.UI;

namespace CaldaNex.Tools
{
    /// <summary>
    /// This is a helper class for the component AspectRatioFitter. This class will cut the aspect ratio of the attached
    /// object if it exceeds the limit.
    /// </summary>
    [RequireComponent(typeof(AspectRatioFitter))]
    [ExecuteInEditMode]
    public class AspectRatioLimiter : MonoBehaviour
    {
        [SerializeField]
        private float _maxAspectRatio;

        private float _currentAspect;
        private AspectRatioFitter _aspectRatioFitter;

        private void OnEnable()
        {
            Limit();
        }

        private void Update()
        {
            Limit();
        }

        private void Limit()
        {
            if (_aspectRatioFitter == null)
            {
                _aspectRatioFitter = GetComponent<AspectRatioFitter>();
            }
            float aspect = (float)Screen.width / Screen.height;
            // A zero-by-zero screen size gives NaN; such frames are skipped so the fitter is not
            // set to it.
            if (float.IsNaN(aspect))
            {
                Debug.LogError("NAN aspect ratio");
                return;
            }
            // Compares with the stored, clamped value, so while wider than the max this check
            // fails and the fitter is written every frame.
            if (Mathf.Approximately(_currentAspect, aspect))
                return;
            // Clamps only from above; narrow screens pass through unchanged.
            _currentAspect = aspect > _maxAspectRatio ? _maxAspectRatio : aspect;
            _aspectRatioFitter.aspectRatio = _currentAspect;
        }
    }
}
