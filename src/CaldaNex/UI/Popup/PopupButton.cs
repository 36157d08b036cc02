/*
 * Sets up one button of a notice popup from NoticeButtonData: its click action, icon, background
 * sprites and localized label, or hides the button when there is no data or action. The sprites
 * come from the owning NoticePopup, and by default a click also closes the button and disposes
 * that popup.
 */
using CaldaNex.Data.UI;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace CaldaNex.UI.Popup
{
    [RequireComponent(typeof(UnityEngine.UI.Button))]
    public class PopupButton : MonoBehaviour
    {
        #region properties
        [SerializeField] private UnityEngine.UI.Button Button;
        [SerializeField] private Localize ButtonLabel;
        [SerializeField] private NoticePopup _popup;
        [SerializeField] private Image _icon;
        [SerializeField] private Image _backgroundImage;
        #endregion properties

        #region methods
        /// <summary>
        /// Listeners are cleared, and Close is added, before the data check. Close is registered
        /// ahead of data.OnClick and so runs first. With noDispose, a click runs only the data's
        /// action.
        /// </summary>
        public void LoadButtonData(NoticeButtonData data, bool noDispose = false)
        {
            Button.onClick.RemoveAllListeners();

            if (noDispose is false)
            {
                Button.onClick.AddListener(Close);
            }

            // Null data or a null action hides the button; NoticePopup relies on this so that only
            // the slots its signal fills are shown.
            if (data == null || data.OnClick == null)
            {
                gameObject.SetActive(false);
                return;
            }

            if (_icon != null)
            {
                // The icon colour is applied for every icon type, including None, where the icon
                // is then hidden.
                _icon.color = data.IconColor;

                switch (data.ButtonIconType)
                {
                    case ButtonIconType.None:
                        _icon.gameObject.SetActive(false);
                        break;

                    case ButtonIconType.Cross:
                        _icon.gameObject.SetActive(true);
                        _icon.sprite = _popup.NegativeIcon;
                        break;

                    case ButtonIconType.Tick:
                        _icon.gameObject.SetActive(true);
                        _icon.sprite = _popup.PositiveIcon;
                        break;
                }
            }

            if (_backgroundImage != null)
            {
                // Each colour sets the resting sprite and a sprite state whose highlighted and
                // pressed looks share one sprite. A colour value not listed here leaves the
                // previous sprites in place.
                switch (data.BackgroundColorType)
                {
                    case BackgroundColorType.Red:
                        _backgroundImage.sprite = _popup.ButtonBackgroundRedSprite;
                        Button.spriteState = new SpriteState
                        {
                            highlightedSprite = _popup.ButtonBackgroundRedHighlightedSprite,
                            pressedSprite = _popup.ButtonBackgroundRedHighlightedSprite,
                            disabledSprite = _popup.ButtonBackgroundRedDisabledSprite
                        };
                        break;

                    case BackgroundColorType.Green:
                        _backgroundImage.sprite = _popup.ButtonBackgroundGreenSprite;
                        Button.spriteState = new SpriteState
                        {
                            highlightedSprite = _popup.ButtonBackgroundGreenHighlightedSprite,
                            pressedSprite = _popup.ButtonBackgroundGreenHighlightedSprite,
                            disabledSprite = _popup.ButtonBackgroundGreenDisabledSprite
                        };
                        break;

                    case BackgroundColorType.Blue:
                        _backgroundImage.sprite = _popup.ButtonBackgroundBlueSprite;
                        Button.spriteState = new SpriteState
                        {
                            highlightedSprite = _popup.ButtonBackgroundBlueHighlightedSprite,
                            pressedSprite = _popup.ButtonBackgroundBlueHighlightedSprite,
                            disabledSprite = _popup.ButtonBackgroundBlueDisabledSprite
                        };
                        break;
                }
            }

            Button.onClick.AddListener(data.OnClick);
            // The term is built from the enum name; for example, ButtonTextId.Ok gives
            // "Common/Button/Ok".
            ButtonLabel.Term = $"Common/Button/{(ButtonTextId)data.LocalizedTextIdentifier}";
            gameObject.SetActive(true);
        }
        #endregion methods

        /// <summary>
        /// Runs the same listeners as a real click, including Close when it was wired.
        /// </summary>
        public void TriggerButton()
        {
            Button.onClick.Invoke();
        }

        /// <summary>
        /// The button is hidden and its listeners are cleared before the popup is disposed, so no
        /// further click reaches the actions.
        /// </summary>
        public void Close()
        {
            gameObject.SetActive(false);
            Button.onClick.RemoveAllListeners();
            _popup.Dispose();
        }
    }
}
