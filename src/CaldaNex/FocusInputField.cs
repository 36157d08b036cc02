/*
 * Shifts a UI canvas upward while any of three login input fields has focus, and puts it back when
 * focus is lost. Update polls focus every frame, and _hasMoved makes each move happen once per
 * focus change rather than on every frame.
 */
using TMPro;
using UnityEngine;
using Zenject;

namespace CaldaNex
{
    public class FocusInputField : MonoBehaviour
    {   
        public GameObject ui;
        public TMP_InputField userName;
        public TMP_InputField password;
        public TMP_InputField repeatPassword;
        
        /// <summary>
        /// Fixed position the canvas is returned to when no field is focused any more.
        /// </summary>
        private Vector3 _originalUIPos = new Vector3(0f, 0f, 520f);
        private bool _hasMoved;

        [Inject]
        public void Construct(UiCanvas canvas)
        {
            ui = canvas.gameObject;
        }
        
        private void Update()
        {
            bool isSelected = userName != null && userName.isFocused ||
                              password != null && password.isFocused ||
                              repeatPassword != null && repeatPassword.isFocused;
            
            if (!_hasMoved && isSelected)
            {
                // A quarter of the screen height, e.g. 270 pixels on a 1080-pixel-tall screen.
                float pos = Screen.height * 0.25f;
                ui.transform.position = new Vector3(ui.transform.position.x, pos, ui.transform.position.z);
                _hasMoved = true;
                return;
            }
            if (_hasMoved && !isSelected)
            {
                ui.transform.position = _originalUIPos;
                _hasMoved = false;
            }
        }
    }
}
