/*
 * Shows a "complete" object once the slider's value reaches the slider's maximum.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CaldaNex.UI.ProgressBar
{
    [RequireComponent(typeof(Slider))]
    public class ProgressBar : MonoBehaviour
    {
        public GameObject GreenProgressGameObject;

        Slider _slider;
        /// <summary>
        /// Looked up on first access, then cached.
        /// </summary>
        Slider Slider
        {
            get
            {
                if (_slider == null)
                {
                    _slider = GetComponent<Slider>();
                }

                return _slider;
            }
        }

        public void OnValueChanged(float value)
        {
            // Compares against the live maxValue: with a max of 10, a value of 10 shows the object
            // and 9.9 hides it.
            GreenProgressGameObject.SetActive(value >= Slider.maxValue);
        }
    }
}
