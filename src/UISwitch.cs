/*
 * Animated on/off switch driven by a Button, where each click animates toward the opposite of
 * IsOn. The coroutine runs through the injected coroutine controller. It moves the knob's pivot x
 * between 0 and 1 and the on background's width between the off and on reference widths, then
 * commits IsOn and raises OnTransitionComplete. SetValue applies a state at once and clears
 * _inTransition, which also stops a running animation.
 */
using System.Collections.Generic;
using CaldaNex.Extensions.Foriero;
using CaldaNex.Interfaces;
using Zenject;
using MovementEffects;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class UISwitch : MonoBehaviour
{
    [System.Serializable]
    public class SwitchEvent : UnityEvent<bool>
    {
    }

    private ICoroutineController _coroutineController;
    private Button _button;
    [SerializeField] private RectTransform _knob;
    [SerializeField] private RectTransform _offTransform;
    [SerializeField] private RectTransform _onTransform;
    [SerializeField] private RectTransform _onBackground;
    private bool _inTransition;


    [Range(1, 5)]
    public float SpeedMod = 4;
    public bool IsOn;
    public SwitchEvent OnTransitionComplete;
    private RectTransform rTransform { get { return transform as RectTransform; } }

    [Inject]
    public void Construct(ICoroutineController coroutineController)
    {
        _button = GetComponent<Button>();
        _coroutineController = coroutineController;

        OnTransitionComplete ??= new SwitchEvent();

        _button.onClick.AddListener(ToggleValue);
    }

    private void Start()
    {
        SetValue(IsOn);
    }
    
    private void ToggleValue()
    {
        SetValueAnimated(!IsOn);
    }

    public void SetValue(bool isOn)
    {
        IsOn = isOn;
        _inTransition = false;
        _knob.pivot = new Vector2(IsOn ? 1 : 0, _knob.pivot.y);
        _onBackground.SetWidth(IsOn ? _onTransform.GetWidth() : _offTransform.GetWidth());
        OnTransitionComplete?.Invoke(IsOn);
    }

    public void SetValueAnimated(bool isOn)
    {
        _coroutineController.RunCoroutine(AnimateKnob(isOn));
    }


    IEnumerator<float> AnimateKnob(bool isOn)
    {
        // A click during an animation starts a coroutine that ends here, so that click is ignored.
        if (_inTransition) yield break;
        _inTransition = true;

        float percent = 0;
        var pivot = _knob.pivot;
        Vector2 target = new Vector2(isOn ? 1 : 0, pivot.y);

        var startSize = IsOn ? _onTransform.GetWidth() : _offTransform.GetWidth();
        var endSize = isOn ? _onTransform.GetWidth() : _offTransform.GetWidth();
        while (percent < 1)
        {
            if (!_inTransition)
            {
                yield break;
            }
            // With SpeedMod 4 at 60 frames per second, percent rises about 0.067 a frame, so the
            // move takes about 15 frames. Lerp clamps any overshoot past 1.
            percent += Time.deltaTime * SpeedMod;
            _knob.pivot = Vector2.Lerp(pivot, target, percent);
            _onBackground.SetWidth(Mathf.Lerp(startSize, endSize, percent));

            yield return Timing.WaitForOneFrame;
        }

        IsOn = isOn;
        OnTransitionComplete?.Invoke(IsOn);
        _inTransition = false;
    }
    
    private void OnDisable()
    {
        // Disabling ends a running animation on its next frame without committing IsOn.
        _inTransition = false;
    }
}
