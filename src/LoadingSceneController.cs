/*
 * Runs the loading-scene transition. On start it fades out every UiCanvas it finds, and each
 * canvas that finishes fading calls FadeOutDone, which operates the door animator and drives a
 * fill percentage from 0 to 100 over LoadTimePadding seconds. Reaching 100 starts
 * Unload_LoadingScene once; that coroutine operates the animator again and fades in the found
 * canvases plus any root "GUI" canvases captured by OnSceneLoaded. The scene named "Loading" is
 * unloaded only after DoorsClosed has run, which also fires the ChangeViewSignal for the scene
 * view controller's stateToLoad.
 */
using CaldaNex;
using CaldaNex.Control;
using CaldaNex.Data.Signals;
using CaldaNex.Interfaces;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

public class LoadingSceneController : MonoBehaviour
{
    public Animator loadingAnimator;

    [Header("Company/Game Ident")]
    public GameObject identObject;
    public CanvasGroup identCanvasGroup;

    [Header("Loading UI")]
    public GameObject loadingObject;
    public CanvasGroup loadingCanvasGroup;
    [Range(0, 100)]
    public float loadPercent;
    public Image loadingCircle_Large;
    public Image loadingCircle_Small;

    [Header("Player Tips")]
    public GameObject tipsObject;
    public CanvasGroup tipsCanvasGroup;
    public TextMeshProUGUI tipSublineText;
    public TextMeshProUGUI tipText;

    [Header("Version Number")]
    public TextMeshProUGUI versionText;

    /// <summary>
    /// Set when the percentage first reaches 100, so the unload coroutine starts a single time.
    /// </summary>
    private bool _loadingUidone;

    [Inject]
    private readonly SignalBus _signalBus;

    [Inject]
    private readonly SceneViewController _sceneViewController;

    [Inject]
    public readonly ICoroutineController _coroutineController;
    
    [Inject]
    public LoadingSceneController(SignalBus signalBus, SceneViewController sceneViewController, ICoroutineController coroutineController)
    {
        _signalBus = signalBus;
        _sceneViewController = sceneViewController;
        _coroutineController = coroutineController;
    }

    public delegate void LerpReturnedFloat(float value);

    public LoadingTransitionType loadType;

    public float fadeTime = 0.1f;
    public float identFadeTime = 0.8f;
    public float loadingFadeTime = 0.5f;
    public float tipsFadeTime = 0.3f;

    /// <summary>
    /// Set by DoorsClosed; Unload_LoadingScene waits on it before unloading the scene.
    /// </summary>
    private bool _doorsClosed;

    /// <summary>
    /// Root "GUI" canvases of scenes loaded while subscribed; they are disabled on load and
    /// re-enabled by FadeInNewUi.
    /// </summary>
    private List<Canvas> _newSceneCanvas;

    [Header("Timeing")]
    public float LoadTimePadding = 2f;
    public float diposeDelay = 0.1f;

    private void Start()
    {

        // Copies the transition type before any of the calls below check it.
        loadType = _sceneViewController.loadType;
        _newSceneCanvas = new List<Canvas>();
        ResetLoadingScreen();
        // Subscribes to sceneLoaded; Dispose and OnDestroy remove the same handler.
        SetSceneCallbacks();
        ShowIdent(false);
        ShowLoading(false);
        ShowTips(false);

        // Starts the fade-out chain; each canvas controller calls FadeOutDone back when its fade
        // reaches zero.
        FindAndFadeOutCanvases();
    }

    void FindAndFadeOutCanvases()
    {
        var uiCanvases = FindGUIs();

        if(uiCanvases.Length > 0)
        {
            for (int i = 0; i < uiCanvases.Length; i++)
            {
                // Canvases that already carry a UiCanvasController are left as they are, so no
                // canvas gets two fade-out controllers.
                if (uiCanvases[i].GetComponent<UiCanvasController>() == null)
                {
                    var UiCanvasController = uiCanvases[i].gameObject.AddComponent<UiCanvasController>();
                    UiCanvasController.loadingcontroller = this;
                    UiCanvasController.coroutineController = _coroutineController;
                    UiCanvasController.FadeOutCanvasGroups(UiCanvasController.uiFadetime);
                }
            }
        }
        
    }

    /// <summary>
    /// Runs once per canvas whose fade-out ends, so with several canvases it triggers the animator
    /// and restarts the percentage lerp several times, while _loadingUidone still limits the unload
    /// to one start.
    /// </summary>
    public void FadeOutDone()
    {
        if (loadType == LoadingTransitionType.FadeToGraphic)
        {
            _coroutineController.RunCoroutine(PresiceLerp(identCanvasGroup.alpha, 1f, identFadeTime, SetIdentCanvasAlpha));
        }

        Operate_LoadingScreen();
        // Fills from 0 to 100 over LoadTimePadding seconds; only the final callback passes exactly
        // 100, which starts the unload in SetLoadingPercent.
        _coroutineController.RunCoroutine(PresiceLerp(0, 100, LoadTimePadding, SetLoadingPercent));
    }
    
    /// <summary>
    /// Fades in both the canvases found now and the captured new-scene canvases, adding a
    /// controller where one is missing and re-enabling each Canvas component.
    /// </summary>
    public void FadeInNewUi()
    {
        if (loadType == LoadingTransitionType.FadeToGraphic)
        {
            _coroutineController.RunCoroutine(PresiceLerp(identCanvasGroup.alpha, 0f, identFadeTime, SetIdentCanvasAlpha));
        }
        
        var uiCanvasList = FindGUIs();

        for (int i = 0; i < uiCanvasList.Length; i++)
        {
            UiCanvasController canvasController = uiCanvasList[i].GetComponent<UiCanvasController>();
            if (canvasController == null)
            {
                canvasController = uiCanvasList[i].gameObject.AddComponent<UiCanvasController>();
                canvasController.loadingcontroller = this;
            }
            
            // Assigned even on existing controllers because their fade call runs through it.
            canvasController.coroutineController = _coroutineController;
            canvasController.FadeInCanvasGroups(canvasController.uiFadetime);
            uiCanvasList[i].enabled = true;
        }

        for (int i = 0; i < _newSceneCanvas.Count; i++)
        {
            UiCanvasController canvasController = _newSceneCanvas[i].GetComponent<UiCanvasController>();
            if (canvasController == null)
            {
                canvasController = _newSceneCanvas[i].gameObject.AddComponent<UiCanvasController>();
                canvasController.loadingcontroller = this;
            }

            canvasController.coroutineController = _coroutineController;
            canvasController.FadeInCanvasGroups(canvasController.uiFadetime);
            _newSceneCanvas[i].enabled = true;
        }

    }

    /// <summary>
    /// Returns every active UiCanvas that FindObjectsOfType finds, copied into a new array of the
    /// same length; if none are found, it returns an empty array.
    /// </summary>
    CaldaNex.UiCanvas[] FindGUIs()
    {
        CaldaNex.UiCanvas[] arr = FindObjectsOfType<CaldaNex.UiCanvas>();

        CaldaNex.UiCanvas[] arrList = new CaldaNex.UiCanvas[arr.Length];

        int addedGuiObjs = 0;

        for (int i = 0; i < arr.Length; i++)
        {
            arrList[addedGuiObjs] = arr[i];
            addedGuiObjs++;
        }

        System.Array.Resize(ref arrList, addedGuiObjs);

        return arrList;

    }

    private void SetSceneCallbacks()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    /// <summary>
    /// Returns early when the object already matches the request. Otherwise it toggles the object
    /// and sets alpha from activeInHierarchy, so an object under an inactive parent stays at alpha
    /// 0 even when shown.
    /// </summary>
    public void ShowIdent(bool show)
    {
        if (show == identObject.activeInHierarchy)
        {
            return;
        }

        identObject.SetActive(show);

        if (identObject.activeInHierarchy)
        {
            identCanvasGroup.alpha = 1;
        }
        else
        {
            identCanvasGroup.alpha = 0;
        }
    }

    /// <summary>
    /// Same toggle-and-alpha pattern as ShowIdent, for the loading UI.
    /// </summary>
    public void ShowLoading(bool show)
    {
        if (show == loadingObject.activeInHierarchy)
        {
            return;
        }

        loadingObject.SetActive(show);

        if (loadingObject.activeInHierarchy)
        {
            loadingCanvasGroup.alpha = 1;
        }
        else
        {
            loadingCanvasGroup.alpha = 0;
        }
    }

    public void ShowTips(bool show)
    {
        if (show == tipsObject.activeInHierarchy)
        {
            return;
        }

        tipsObject.SetActive(show);

        if (tipsObject.activeInHierarchy)
        {
            tipsCanvasGroup.alpha = 1;
        }
        else
        {
            tipsCanvasGroup.alpha = 0;
        }
    }

    /// <summary>
    /// Both parameters default to null, so SetTip() with no arguments passes null to both text
    /// fields.
    /// </summary>
    public void SetTip(string subline = null, string tip = null)
    {
        tipSublineText.SetText(subline);
        tipText.SetText(tip);
    }

    public void SetVersion(string version)
    {
        versionText.SetText(version);
    }

    /// <summary>
    /// Fires the "Operate" trigger on every call; for Door and FadeToGraphic it first disables
    /// every Renderer under the animator. For FadeWithDoors it toggles the loading and tips groups:
    /// any alpha other than exactly 1 fades in and resets the bar to 0, and alpha 1 fades out over
    /// fadeTime.
    /// </summary>
    public void Operate_LoadingScreen()
    {
        if(loadType == LoadingTransitionType.Door || loadType == LoadingTransitionType.FadeToGraphic)
        {
            var _renderers = loadingAnimator.transform.GetComponentsInChildren<Renderer>();

            foreach (var item in _renderers)
            {
                item.enabled = false;
            }
        }

        loadingAnimator.SetTrigger("Operate");
        if (loadType == LoadingTransitionType.FadeWithDoors)
        {
            // Exact comparison, so a group still mid-fade at, say, 0.9 counts as not shown and is
            // faded in.
            if (!loadingCanvasGroup.alpha.Equals(1f))
            {
                _coroutineController.RunCoroutine(PresiceLerp(loadingCanvasGroup.alpha, 1, loadingFadeTime, SetLoadingCanvasAlpha));
                loadPercent = 0;
                SetLoadingPercent(0);
            }
            else
            {
                _coroutineController.RunCoroutine(PresiceLerp(loadingCanvasGroup.alpha, 0, fadeTime, SetLoadingCanvasAlpha));
            }

            if (!tipsCanvasGroup.alpha.Equals(1f))
            {
                _coroutineController.RunCoroutine(PresiceLerp(tipsCanvasGroup.alpha, 1, tipsFadeTime, SetTipsCanvasAlpha));
            }
            else
            {
                _coroutineController.RunCoroutine(PresiceLerp(tipsCanvasGroup.alpha, 0, fadeTime, SetTipsCanvasAlpha));
            }
        }
    }

    /// <summary>
    /// Exactly 0 deactivates the object, and any other non-negative value reactivates it, so a
    /// fade-in from 0 turns the object on at its first step above 0.
    /// </summary>
    private void SetIdentCanvasAlpha(float value)
    {
        identCanvasGroup.alpha = value;

        if (value.Equals(0f) && identObject.activeInHierarchy)
        {
            identObject.SetActive(false);
        }
        else if (value >= 0 && !identObject.activeInHierarchy)
        {
            identObject.SetActive(true);
        }
    }

    /// <summary>
    /// Same activation rule as SetIdentCanvasAlpha, for the loading group.
    /// </summary>
    private void SetLoadingCanvasAlpha(float value)
    {
        loadingCanvasGroup.alpha = value;

        if (value.Equals(0f) && loadingObject.activeInHierarchy)
        {
            loadingObject.SetActive(false);
        }
        else if (value >= 0 && !loadingObject.activeInHierarchy)
        {
            loadingObject.SetActive(true);
        }
    }

    /// <summary>
    /// Same activation rule as SetIdentCanvasAlpha, for the tips group.
    /// </summary>
    private void SetTipsCanvasAlpha(float value)
    {
        tipsCanvasGroup.alpha = value;

        if (value.Equals(0f) && tipsObject.activeInHierarchy)
        {
            tipsObject.SetActive(false);
        }
        else if (value >= 0 && !tipsObject.activeInHierarchy)
        {
            tipsObject.SetActive(true);
        }
    }

    public void SetLoadingPercent(float value)
    {
        Mathf.Clamp(value, 0f, 100f);

        // Value is divided by 100, so 50 fills half of each circle.
        loadingCircle_Large.fillAmount = (value / 100);
        loadingCircle_Small.fillAmount = (value / 100);

        // Exact equality: lerp steps before the last stay below 100, so this fires on the final
        // callback, and _loadingUidone blocks a second start.
        if(value == 100 && !_loadingUidone)
        {
            _loadingUidone = true;
            _coroutineController.RunCoroutine(Unload_LoadingScene(0.5f));
        }
    }

    /// <summary>
    /// Steps from start to end once per frame by Time.deltaTime, then calls back with endValue
    /// itself because the loop exits before ft reaches duration. Example: duration 0.5 with 0.2 s
    /// frames calls back at fractions 0, 0.4 and 0.8, then with the exact end. A duration of 0 or
    /// less skips the loop and delivers only endValue.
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

    /// <summary>
    /// Runs for each scene loaded while subscribed; a root object named exactly "GUI" must carry a
    /// Canvas, which is disabled at once and kept for FadeInNewUi.
    /// </summary>
    public void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        foreach (GameObject masterObject in scene.GetRootGameObjects())
        {
            if (masterObject.name == "GUI")
            {
                Canvas newSceneCanvas = masterObject.GetComponent<Canvas>();
                newSceneCanvas.enabled = false;
                _newSceneCanvas.Add(newSceneCanvas);
            } 
        }
    }

    public void ResetLoadingScreen()
    {
        loadPercent = 0;
        // A zero transition length snaps the animator straight to the ajar door state.
        loadingAnimator.CrossFade("LoadingDoor_AjarAnimation", 0f);
    }

    /// <summary>
    /// Reached through SendMessageUpwards from LoadingScene_DoorClosed; fires the view change for
    /// the target state and releases the wait in Unload_LoadingScene.
    /// </summary>
    public void DoorsClosed()
    {
        _doorsClosed = true;
        _signalBus.Fire(new ChangeViewSignal(_sceneViewController.stateToLoad));
    }

    /// <summary>
    /// Operates the animator a second time, starts the fade-in, waits delay seconds of unscaled
    /// time, then polls each frame until DoorsClosed has run before unloading the "Loading" scene.
    /// </summary>
    public IEnumerator Unload_LoadingScene(float delay)
    {
        Operate_LoadingScreen();
        FadeInNewUi();
        yield return new WaitForSecondsRealtime(delay);
        while (_doorsClosed == false)
        {
            yield return null;
        }
        SceneManager.UnloadSceneAsync("Loading");
    }

    public void Initialize()
    {
    }

    /// <summary>
    /// Removing a handler that is not attached has no effect, so running this and OnDestroy
    /// together does no harm.
    /// </summary>
    public void Dispose()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }
    
    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        // StopAllCoroutines affects only coroutines started on this component, not those handed to
        // the coroutine controller.
        StopAllCoroutines();
    }
}
