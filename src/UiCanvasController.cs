/*
 * Fades every CanvasGroup under its object by stepping alpha once per frame through the assigned
 * coroutine controller, then removes itself when the fade ends. A finished fade-out reports to the
 * loading controller through FadeOutDone, and a finished fade-in also destroys all collected
 * canvas groups. Both loadingcontroller and coroutineController must be assigned before a fade
 * starts.
 */
using CaldaNex;
using CaldaNex.Interfaces;
using System.Collections;
using UnityEngine;

public class UiCanvasController : MonoBehaviour
{
    public Canvas[] canvasObjects;
    public CanvasGroup[] canvasGroups;
    public LoadingSceneController loadingcontroller;
    public ICoroutineController coroutineController;

    public float uiFadetime = 0.5f;

    public delegate float LerpReturnedFloat(float value);

    private bool _fadingIn = false;

    /// <summary>
    /// Gives each child Canvas a CanvasGroup, then collects every CanvasGroup below, including ones
    /// not on a Canvas.
    /// </summary>
    void CheckCanvasesForGroups()
    {
        canvasObjects = GetComponentsInChildren<Canvas>();

        for (int i = 0; i < canvasObjects.Length; i++)
        {
            if (canvasObjects[i].GetComponent<CanvasGroup>() == null)
            {
                canvasObjects[i].gameObject.AddComponent<CanvasGroup>();
            }
        }

        canvasGroups = GetComponentsInChildren<CanvasGroup>();
    }

    void RemoveCanvasGroups()
    {
        for (int i = 0; i < canvasGroups.Length; i++)
        {
            Destroy(canvasGroups[i]);
        }

        canvasGroups = new CanvasGroup[0];
    }

    public void FadeOutCanvasGroups(float fadeOutTime)
    {
        CheckCanvasesForGroups();

        coroutineController.RunCoroutine(PresiceLerp(1, 0, fadeOutTime, FadeAlphaValue));
    }

    public void FadeInCanvasGroups(float fadeInTime)
    {
        CheckCanvasesForGroups();
        // Records the direction so FadeAlphaValue knows which end closes the fade.
        _fadingIn = true;
        coroutineController.RunCoroutine(PresiceLerp(0, 1, fadeInTime, FadeAlphaValue));
    }

    /// <summary>
    /// Only the lerp's final call reaches exactly 0 or 1, so the teardown branches run once per
    /// fade; null checks skip groups already destroyed.
    /// </summary>
    public float FadeAlphaValue(float value)
    {
        foreach (CanvasGroup item in canvasGroups)
        {
            if(item != null)
            {
                item.alpha = value;
            }
        }

        if (value <= 0 && !_fadingIn)
        {
            loadingcontroller.FadeOutDone();
            Destroy(this);
        }
        else if (value >= 1 && _fadingIn)
        {
            _fadingIn = false;
            RemoveCanvasGroups();
            Destroy(this);
        }

        return 0;
    }

    /// <summary>
    /// Same stepping as the loading controller's lerp: one value per frame, then a last call with
    /// exactly endValue.
    /// </summary>
    public IEnumerator PresiceLerp(float startingValue, float endValue, float duration, LerpReturnedFloat valueCallback = null)
    {
        for (float ft = 0f; ft < duration; ft += Time.deltaTime)
        {
            float normalizedValue = Mathf.Lerp(startingValue, endValue, ft / duration);
            if (valueCallback != null)
            {
                valueCallback(normalizedValue);
            }
            yield return null;
        }

        float finalValue = endValue;

        if (valueCallback != null)
        {
            valueCallback(finalValue);
        }
    }
}
