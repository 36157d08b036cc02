/*
 * Lets the player enter a character name and keeps the submit button enabled only while the input
 * is non-blank. It passes the name to the character controller and destroys itself once the
 * controller reports success. A static factory resolves new instances from the container it was
 * constructed with.
 */
using CaldaNex.Interfaces;
using TMPro;
using UnityEngine;
using Zenject;

namespace CaldaNex.UI.Popup
{
    /// <summary>
    /// Controller to handle the SetNamePopup
    /// </summary>
    public class SetNamePopup : BasePopup
    {
        public const string Location = "UI/Common/SetNamePopup";

        #region properties

        private SignalBus _signalBus;
        private ICharacterController _characterController;

        [SerializeField] private TMP_InputField _inputField;
        [SerializeField] private FusionButton _button;

        #endregion

        #region zenject

        /// <summary>
        /// The button starts disabled until CheckValue sees text. The move to the last sibling is
        /// put off by one frame, and transform.parent must be set by then.
        /// </summary>
        [Inject]
        private void Construct(ICharacterController characterController, ICoroutineController coroutine)
        {
            _characterController = characterController;
            _button.interactable = false;
            coroutine.RunNextFrame(() =>
            {
                transform.SetSiblingIndex(transform.parent.childCount - 1);
            });
        }

        public class Factory
        {
            /// <summary>
            /// The container is static, so Create works without a Factory instance but only after
            /// one has been injected; the most recently constructed container is used.
            /// </summary>
            private static DiContainer _container;

            [Inject]
            public Factory(DiContainer container)
            {
                _container = container;
            }

            public static SetNamePopup Create()
            {
                return _container.Resolve<SetNamePopup>();
            }
        }
        #endregion

        #region methods

        /// <summary>
        /// Whitespace-only text keeps the submit button disabled.
        /// </summary>
        public void CheckValue(string value)
        {
            _button.interactable = !string.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// call the character controller to set the character name
        /// </summary>
        public void Submit()
        {
            if (string.IsNullOrWhiteSpace(_inputField?.text))
            {
                return;
            }

            // The callback's flag reports success. The this != null check uses Unity's null, so a
            // popup destroyed before the reply is left alone.
            _characterController.SetCharacterName(_inputField.text, x =>
            {
                if (x && this != null && gameObject)
                {
                    Destroy(gameObject);
                }
            });
        }

        #endregion
    }
}
