using UnityEngine;

/// <summary>
/// Screenshot settings: how much larger than the screen the image is rendered and captured.
/// </summary>
public class ScreenshotCreator : MonoBehaviour
{
    public float renderSizeMultiplier = 1f;
    public int captureSizeMultiplier = 1;
}
