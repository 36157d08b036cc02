/*
 * Dims the CanvasGroup on the same object to fadeAlpha while the Toggle there is off, and restores
 * full alpha when it is on. Awake applies the starting state, and the change listener is attached
 * only while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleFadeCanvas : MonoBehaviour
{
    private Toggle      _toggle;
    private CanvasGroup _canvasGroup;
    
    [Range(0, 1)]
    public float fadeAlpha;

    private void Awake() 
    {
        _toggle      = GetComponent<Toggle>();
        _canvasGroup = GetComponent<CanvasGroup>();
        _canvasGroup.alpha = !_toggle.isOn ? fadeAlpha : 1;
    }

    public void OnEnable() 
    {
        _toggle.onValueChanged.AddListener(FadeCanvas);
    }

    public void OnDisable() 
    {
        _toggle.onValueChanged.RemoveListener(FadeCanvas);
    }

    private void FadeCanvas(bool fade)
    {
        _canvasGroup.alpha = !fade ? fadeAlpha : 1;
    }
}
