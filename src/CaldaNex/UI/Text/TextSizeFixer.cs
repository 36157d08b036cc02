/*
 * Exposes a text component's overflow state and a font size setter through ITextSizeFixer.
 */
using TMPro;
using UnityEngine;

namespace CaldaNex.UI.Text
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class TextSizeFixer : MonoBehaviour, ITextSizeFixer
    {
        TextMeshProUGUI _text;

        public bool IsTextOverflowing => _text.isTextOverflowing;

        void Awake()
        {
            // Cached in Awake; using either member before Awake throws on the null reference.
            _text = GetComponent<TextMeshProUGUI>();
        }

        public void SetFontSize(int size)
        {
            _text.fontSize = size;
        }
    }
}
