/*
 * Keeps a button's visuals in step with a few serialized attributes: colour type, icon and text
 * visibility, interactability, dynamic width and icon size. Every attribute change, whether from
 * the Inspector through the OnValueChanged hooks or from the IsWithIcon and IsInteractable
 * setters, runs UpdateEverything, which reapplies all of them to the referenced components.
 * Sprites, text materials and icon gradients come from the colour-keyed set in _assetsCollection,
 * or background sprites from _backgroundAssetsCollection when custom sprites are on. Pointer down
 * and up only flip the pressed flag and refresh the icon gradient.
 */
namespace CaldaNex.UI.Button
{
    using ScriptableObjects;
    using Sirenix.OdinInspector;
    using TMPro;
    using UnityEngine.UI.Extensions;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class ButtonMeta : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public enum ColorType
        {
            Red,
            Green,
            Blue
        }

        /// <summary>
        /// Changing any of these attributes in the Inspector reapplies every attribute, not just
        /// the one edited.
        /// </summary>
        [SerializeField, TabGroup("Attributes"), OnValueChanged("UpdateEverything")] private ColorType _colorType;
        [SerializeField, TabGroup("Attributes"), OnValueChanged("UpdateEverything")] private bool _isWithIcon;
        [SerializeField, TabGroup("Attributes"), OnValueChanged("UpdateEverything")] private bool _isWithText;
        [SerializeField, TabGroup("Attributes"), OnValueChanged("UpdateEverything")] private bool _isInteractable;
        [SerializeField, TabGroup("Attributes"), OnValueChanged("UpdateEverything")] private bool _isDynamicWidth;
        [SerializeField, TabGroup("Attributes"), OnValueChanged("UpdateEverything")] private float _iconSize;

        /// <summary>
        /// Most references may be left empty, and the matching update step then does nothing;
        /// _assetsCollection must be set whenever text or an icon is shown or custom sprites are
        /// off, and _iconGradient whenever _iconImage is set.
        /// </summary>
        [SerializeField, TabGroup("References")] private RectTransform _rectTransform;
        [SerializeField, TabGroup("References")] private Image _backgroundImage;
        [SerializeField, TabGroup("References")] private UnityEngine.UI.Button _button;
        [SerializeField, TabGroup("References")] private Image _iconImage;
        [SerializeField, TabGroup("References")] private Gradient3 _iconGradient;
        [SerializeField, TabGroup("References")] private LayoutElement _iconLayoutElement;
        [SerializeField, TabGroup("References")] private TextMeshProUGUI _text;
        [SerializeField, TabGroup("References")] private ContentSizeFitter _contentSizeFitter;

        [SerializeField, TabGroup("Assets")] private UIAssetsCollectionScriptableObject _assetsCollection;
        [SerializeField, TabGroup("Assets")] private ButtonBackgroundAssetsCollectionScriptableObject _backgroundAssetsCollection;
        /// <summary>
        /// When true, background sprites come from _backgroundAssetsCollection and the colour type
        /// no longer affects the background.
        /// </summary>
        [SerializeField, TabGroup("Assets"), OnValueChanged("UpdateEverything")] private bool _usesCustomBackgroundSprites;

        /// <summary>
        /// True between pointer down and pointer up; picks the highlighted text material and icon
        /// gradient over the active ones.
        /// </summary>
        private bool _isPressed;

        /// <summary>
        /// Setting this at runtime reapplies all attributes at once, not only icon visibility.
        /// </summary>
        public bool IsWithIcon
        {
            get
            {
                return _isWithIcon;
            }

            set
            {
                _isWithIcon = value;
                UpdateEverything();
            }
        }

        public bool IsInteractable
        {
            get
            {
                return _isInteractable;
            }
            set
            {
                _isInteractable = value;
                UpdateEverything();
            }
        }

        /// <summary>
        /// Only the icon gradient is refreshed here; the text material picks up the pressed state
        /// at the next UpdateEverything.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            _isPressed = true;
            UpdateIconImageGradient();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            _isPressed = false;
            UpdateIconImageGradient();
        }

        /// <summary>
        /// Reapplies every attribute from the current serialized state; each step overwrites its
        /// target, so running it repeatedly gives the same result.
        /// </summary>
        private void UpdateEverything()
        {
            UpdateBackground();
            UpdateWithIcon();
            UpdateWithText();
            UpdateInteractable();
            UpdateDynamicWidth();
            UpdateIconSize();
            UpdateTextMaterial();
            UpdateIconImageGradient();
        }

        private void UpdateBackground()
        {
            // The custom branch returns early so the colour-keyed collection is not read; in both
            // branches the pressed sprite reuses the highlighted sprite.
            if (_usesCustomBackgroundSprites)
            {
                var customSprite = _backgroundAssetsCollection.ActiveSprite;
                var customSpriteState = new SpriteState
                {
                    highlightedSprite = _backgroundAssetsCollection.HighlightedSprite,
                    pressedSprite = _backgroundAssetsCollection.HighlightedSprite,
                    disabledSprite = _backgroundAssetsCollection.DisabledSprite
                };

                if (_backgroundImage != null)
                {
                    _backgroundImage.sprite = customSprite;
                }

                if (_button != null)
                {
                    _button.spriteState = customSpriteState;
                }

                return;
            }

            var buttonAssetsCollection = _assetsCollection.GetButtonAssetsCollection(_colorType);

            var sprite = buttonAssetsCollection.ActiveSprite;
            var spriteState = new SpriteState
            {
                highlightedSprite = buttonAssetsCollection.HighlightedSprite,
                pressedSprite = buttonAssetsCollection.HighlightedSprite,
                disabledSprite = buttonAssetsCollection.DisabledSprite
            };

            if (_backgroundImage != null)
            {
                _backgroundImage.sprite = sprite;
            }

            if (_button != null)
            {
                _button.spriteState = spriteState;
            }
        }

        private void UpdateWithIcon()
        {
            if (_iconImage == null)
                return;
            
            _iconImage.gameObject.SetActive(_isWithIcon);
        }

        private void UpdateWithText()
        {
            // Without text the height is set to the current width, making the button square, for
            // example 120x60 becomes 120x120.
            if (_rectTransform != null && !_isWithText)
            {
                _rectTransform.sizeDelta = new Vector2(_rectTransform.sizeDelta.x, _rectTransform.sizeDelta.x);
            }

            if (_text == null)
                return;
            
            _text.gameObject.SetActive(_isWithText);
        }

        private void UpdateInteractable()
        {
            if (_button == null)
                return;

            _button.interactable = _isInteractable;
        }

        private void UpdateDynamicWidth()
        {
            if (_contentSizeFitter == null)
                return;

            _contentSizeFitter.enabled = _isDynamicWidth;
        }

        /// <summary>
        /// Setting both minimum and preferred sizes keeps layout groups from sizing the icon to
        /// anything other than _iconSize by _iconSize.
        /// </summary>
        private void UpdateIconSize()
        {
            if (_iconLayoutElement == null)
                return;

            _iconLayoutElement.minWidth = _iconSize;
            _iconLayoutElement.minHeight = _iconSize;
            _iconLayoutElement.preferredHeight = _iconSize;
            _iconLayoutElement.preferredWidth = _iconSize;
        }

        private void UpdateTextMaterial()
        {
            if (_text == null)
                return;

            var buttonAssets = _assetsCollection.GetButtonAssetsCollection(_colorType);
            // Not interactable picks the disabled material regardless of press; otherwise
            // highlighted while pressed and active when released.
            _text.fontSharedMaterial = _isInteractable ? (_isPressed ? buttonAssets.HighlightedTextMaterial : buttonAssets.ActiveTextMaterial) : buttonAssets.DisabledTextMaterial;
        }

        private void UpdateIconImageGradient()
        {
            if (_iconImage == null)
                return;

            var buttonAssets = _assetsCollection.GetButtonAssetsCollection(_colorType);
            // Uses the same disabled, highlighted or active choice as the text material.
            _iconGradient.Gradient = _isInteractable ? (_isPressed ? buttonAssets.HighlightedIconGradient : buttonAssets.ActiveIconGradient) : buttonAssets.DisabledIconGradient;
            _iconGradient.MaterialChanged();
        }
    }
}
