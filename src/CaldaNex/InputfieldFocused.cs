/*
 * On injection, caches the InputfieldSlideScreen from the injected UI canvas and the
 * TMP_InputField on the same GameObject.
 */
using TMPro;
using UnityEngine;
using Zenject;

namespace CaldaNex
{
    public class InputfieldFocused : MonoBehaviour
    {
        private InputfieldSlideScreen slideScreen;
        private TMP_InputField inputField;

        [Inject]
        public void Construct(UiCanvas canvas)
        {
            slideScreen = canvas.GetComponent<InputfieldSlideScreen>();
            inputField = transform.GetComponent<TMP_InputField>();
        }
    }
}
