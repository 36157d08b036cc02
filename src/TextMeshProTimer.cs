/*
 * Shows a FusionTimer's updates as the text of the attached TextMeshPro label. Construct
 * subscribes to the timer's update and completion events, clears the label and, when
 * overrideFormats is ticked, hands the configured term overrides to the timer. The SetTimer
 * overloads forward to the injected timer. Completion clears the label and re-raises
 * OnTimerComplete with the original sender and args.
 */
using System;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(TextMeshProUGUI))]
public class TextMeshProTimer : MonoBehaviour
{
    /// <summary>
    ///     Update frequency in seconds;
    /// </summary>
    [Range(0.1f, 1)] public float UpdateFrequencyInSeconds = 0.5f;
    
    private TextMeshProUGUI _label;
    private FusionTimer _timer;

    /// <summary>
    /// Can overload the formats to a different term.
    /// For experimental use for now.
    /// </summary>
    //inpector code
    [SerializeField] private bool overrideFormats;
    
    /// <summary>
    /// FusionTimer skips entries whose term is blank or has no translation.
    /// </summary>
    [SerializeField]
    [EnableIf("overrideFormats")]
    private FusionTimer.TimerLocaOverride[] _formats;
    //end inspector code

    private bool Terminate
    {
        get { return this == null || gameObject == null; }
    }

    public bool IsRunning
    {
        // Unity's overloaded comparison makes this != null false once the component is destroyed,
        // so a destroyed label reports not running.
        get { return this != null && _timer != null && _timer.IsRunning; }
    }

    public event TimerComplete OnTimerComplete;

    public FusionTimer Timer
    {
        get { return _timer; }
    }

    [Inject]
    public void Construct(FusionTimer timer)
    {
        _timer = timer;

        _label = GetComponent<TextMeshProUGUI>();

        _timer.OnTimerComplete += OnInternalTimerComplete;
        _timer.OnTimerUpdated += OnInternalTimerUpdated;

        _label.text = string.Empty;

        if (overrideFormats)
        {
            // Applied after the subscriptions. The translations are rebuilt at once, so the next
            // tick uses the new terms.
            _timer.OverrideFormat(_formats);   
        }
    }

    private void OnInternalTimerComplete(object sender, TimerCompleteArgs args)
    {
        _label.text = string.Empty;
        OnTimerComplete?.Invoke(sender, args);
    }

    /// <summary>
    /// The completed flag is ignored; the final update's empty string clears the label too.
    /// </summary>
    private void OnInternalTimerUpdated(string value, int seconds, bool completed)
    {
        _label.text = value;
    }

    public void SetTimer(float seconds)
    {
        _timer.SetTimer(seconds);
    }

    public void SetTimer(DateTime recieveDateTime, float seconds)
    {
        _timer.SetTimer(recieveDateTime, seconds);
    }

    /// <summary>
    /// Of the three forwards, only this one makes FusionTimer reset its Terminate flag.
    /// </summary>
    public void SetTimer(DateTime recieveDateTime, DateTime unlockTime)
    {
        _timer.SetTimer(recieveDateTime, unlockTime);
    }
}

public class TimerCompleteArgs
{
}
