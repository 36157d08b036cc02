/*
 * Switches a clip's progress bar between a locked and an unlocked look. Locked shows the icon and
 * fills the bar, while unlocked hides the icon, empties the bar and uses _normalColor. Start
 * applies _lockedColor when isLocked is set, whereas Lock tints the fill red.
 */
using UnityEngine;
using UnityEngine.UI;

using static CaldaNex.Data.Salary.Clip;

using I2.Loc;
using TMPro;

public class IsClipLocked : MonoBehaviour
{
    public bool isLocked = false;
    public Image lockedIcon;
    public Image fillImage;
    public Slider progressBar;

    readonly Color _lockedColor = new Color(11f / 255f, 77f / 255f, 99f / 255f);
    readonly Color _normalColor = new Color(64f / 255f, 175f / 255f, 107f / 255f);

    private void Start()
    {
        if (isLocked)
        {
            lockedIcon.enabled = true;
            progressBar.value = 1f;
            fillImage.color = _lockedColor;
        }
    }

    public void Lock()
    {
        lockedIcon.enabled = true;
        progressBar.value = 1f;
        fillImage.color = Color.red;
    }

    public void Unlock()
    {
        lockedIcon.enabled = false;
        progressBar.value = 0f;
        fillImage.color = _normalColor;
    }
}
