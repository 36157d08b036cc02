/*
 * Sets a label's text and turns its background on or off, skipping any unassigned reference.
 */
using UnityEngine.UI;

public class LayoutLabel : UnityEngine.MonoBehaviour
{
    public Image background;
    public TMPro.TextMeshProUGUI label;

    public void SetData(string text, bool enableBG = false)
    {
        if (background) background.enabled = enableBG;
        if (label) label.text = text;
    }
}
