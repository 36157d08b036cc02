/*
 * Swaps the image's material only when a new value crosses Threshold, with values equal to it
 * counting as lower. Example: with threshold 0.5, going from 0.3 to 0.4 changes nothing, and 0.4
 * to 0.6 applies the upper material. _value starts at 0, so a first value on 0's side leaves the
 * material untouched.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwapColorOnSliderValueChange : MonoBehaviour
{
    private float _value;

    public float Threshold;

    [SerializeField] private Material _lowerThresholdColor;
    [SerializeField] private Material _upperThresholdColor;
    [SerializeField] private Image _image;

    public float Value
    {
        set
        {
            if ((_value <= Threshold && value <= Threshold) || (_value > Threshold && value > Threshold))
            {
                _value = value;
                return;
            }

            _value = value;
            _image.material = (_value <= Threshold ? _lowerThresholdColor : _upperThresholdColor);
        }
    }
}
