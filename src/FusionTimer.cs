/*
 * Counts down to an unlock time, or up from a start time, on the injected coroutine runner, and
 * reports progress as localized text through OnTimerUpdated. The SetTimer overloads set the
 * received and unlock times, then start CountDown; SetTimerCountUp starts CountUp from a given
 * moment. Each tick chooses a days, hours or minutes pattern that BuildTranslations resolves from
 * localization terms. OverrideFormat can replace those terms, and every language switch rebuilds
 * them. _isRunning stops a new coroutine from starting while one runs, and Terminate ends the loop
 * on its next tick.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using MovementEffects;
using UnityEngine;
using Zenject;
using CaldaNex.Interfaces;

    public class FusionTimer
    {
        #region Definitions

        /// <summary>
        /// value is the formatted text, empty on the final call. seconds is whole remaining or
        /// elapsed seconds. completed is true only on the final call.
        /// </summary>
        public delegate void TimerUpdated(string value, int seconds, bool completed);

        public enum TimeFormats
        {
            Weeks,
            Days,
            Hours,
            Minutes
        }

        #endregion

        #region Events

        public event TimerUpdated OnTimerUpdated;

        #endregion

        #region Public Backing Field

        /// <summary>
        /// Read at every wait, so a change applies from the next tick.
        /// </summary>
        public float UpdateFrequencyInSeconds = 0.5f;

        #endregion

        #region Private Backing Field

        private DateTime _receivedTime;
        private DateTime _unlockTime;
        [SerializeField] private bool _countUpFromTime;

        private bool _isRunning;
        private ICoroutineController _coroutineHelper;
        private ILocalizationController _localizationController;

        private Dictionary<TimeFormats, string> _formatsTerms;
        private Dictionary<TimeFormats, string> _formatsTranslations;

        #endregion

        #region Properties

        /// <summary>
        /// RemainingTime goes negative once the unlock time passes. RemainingSeconds clamps at zero
        /// and drops fractions: 12.7 s gives 12, and -3 s gives 0.
        /// </summary>
        public TimeSpan RemainingTime => _unlockTime - DateTime.Now;

        public long RemainingSeconds => (long)Math.Max(0, (_unlockTime - DateTime.Now).TotalSeconds);
        
        //term names

        private string WeeksTerm => _formatsTerms[TimeFormats.Weeks];
        private string DaysTerm => _formatsTerms[TimeFormats.Days];
        private string HoursTerm => _formatsTerms[TimeFormats.Hours];
        private string MinutesTerm => _formatsTerms[TimeFormats.Minutes];

        //formats

        private string WeeksTranslation => _formatsTranslations[TimeFormats.Weeks];
        private string DaysTranslation => _formatsTranslations[TimeFormats.Days];
        private string HoursTranslation => _formatsTranslations[TimeFormats.Hours];
        private string MinutesTranslation => _formatsTranslations[TimeFormats.Minutes];


        /// <summary>
        /// Checked on every tick and after the countdown loop. Only SetTimer(DateTime, DateTime)
        /// resets it to false; the other overloads leave an earlier true in place, so CountDown
        /// exits on its first tick.
        /// </summary>
        public bool Terminate { get; set; }

        #endregion

        #region Events

        /// <summary>
        /// Raised only when a running countdown reaches its unlock time through the loop, with this
        /// timer as sender.
        /// </summary>
        public event TimerComplete OnTimerComplete;

        #endregion

        #region Contructors

        /// <summary>
        /// Both times start at now, so the timer begins already elapsed. With no term map yet,
        /// BuildTranslations installs the default terms.
        /// </summary>
        [Inject]
        public FusionTimer(ICoroutineController coroutineHelper, ILocalizationController localizationController)
        {
            _coroutineHelper = coroutineHelper;
            _receivedTime = DateTime.Now;
            _unlockTime = _receivedTime;

            _localizationController = localizationController;
            LocalizationManager.OnLocalizeEvent += OnLocalizationSwitch;
            BuildTranslations();
        }

        #endregion

        #region Public

        public bool IsRunning => _isRunning;

        private void OnLocalizationSwitch()
        {
            BuildTranslations();
        }


        #region timer Localisation

        [Serializable]
        public class TimerLocaOverride
        {
            [SerializeField]
            public TimeFormats formatType;
            
            [SerializeField]
            public string term;
        }
        
        /// <summary>
        /// A blank term is ignored. Otherwise the term replaces the current one and all four
        /// translations are rebuilt, with no check that the term has a translation.
        /// </summary>
        public void OverrideFormat(TimeFormats format, string term)
        {
            if (string.IsNullOrWhiteSpace(term))
            {
                return;
            }
            
            _formatsTerms[format] = term;
            
            BuildTranslations();
        }

        /// <summary>
        /// Entries whose term is blank, or whose translation comes back blank, are skipped and keep
        /// the current term. Translations are rebuilt once after all entries.
        /// </summary>
        public void OverrideFormat(params TimerLocaOverride[] formats)
        {
            if (formats == null || formats.Length == 0)
            {
                return;
            }

            foreach (var g in formats)
            {
                if (string.IsNullOrWhiteSpace(g.term))
                {
                    continue;
                }

                if (string.IsNullOrWhiteSpace(_localizationController.GetTranslation(g.term)))
                {
                    continue;
                }
                
                _formatsTerms[g.formatType] = g.term;
            }
            
            BuildTranslations();
        }
        
        private void BuildTranslations()
        {
            // Defaults are installed when the term map is missing or does not hold exactly four
            // entries; otherwise overridden terms survive. Translations are looked up again on
            // every call, so a language switch picks up new strings.
            if (_formatsTerms == null || _formatsTerms.Count != 4)
            {
                _formatsTerms = new Dictionary<TimeFormats, string>()
                {
                    {TimeFormats.Weeks, "timer_week"},
                    {TimeFormats.Days, "timer_day"},
                    {TimeFormats.Hours, "timer_hours"},
                    {TimeFormats.Minutes, "timer_minutes"}
                };
            }
            
            _formatsTranslations = new Dictionary<TimeFormats, string>()
            {
                {TimeFormats.Weeks, _localizationController.GetTranslation(WeeksTerm)},
                {TimeFormats.Days, _localizationController.GetTranslation(DaysTerm)},
                {TimeFormats.Hours, _localizationController.GetTranslation(HoursTerm)},
                {TimeFormats.Minutes, _localizationController.GetTranslation(MinutesTerm)}
            };
        }

        #endregion

        public void SetTimerCountUp(DateTime time)
        {
            this._countUpFromTime = true;
            _coroutineHelper.RunCoroutine(CountUp(time));
        }

        public void SetTimer(float seconds)
        {
            _receivedTime = DateTime.Now;
            _unlockTime = _receivedTime.AddSeconds(seconds);
            
            _coroutineHelper.RunCoroutine(CountDown());
        }

        public void SetTimer(DateTime recieveDateTime, float seconds)
        {
            _receivedTime = recieveDateTime;
            _unlockTime = _receivedTime.AddSeconds(seconds);
            
            _coroutineHelper.RunCoroutine(CountDown());
        }

        public void SetTimer(DateTime recieveDateTime, DateTime unlockTime)
        {
            Terminate = false;
            _receivedTime = recieveDateTime;
            _unlockTime = unlockTime;

            _coroutineHelper.RunCoroutine(CountDown());
        }

        #endregion

        #region IEnumerator

        /// <summary>
        /// Exits if a timer is already running. If the unlock time has already passed, it sends one
        /// completed update with empty text and 0 and does not raise OnTimerComplete.
        /// </summary>
        private IEnumerator<float> CountDown()
        {
            if (_isRunning)
            {
                yield break;
            }

            if (DateTime.Now >= _unlockTime)
            {
                OnTimerUpdated?.Invoke(string.Empty, 0, true);
                _isRunning = false;
                yield break;
            }
            
            while (DateTime.Now < _unlockTime)
            {
                if (Terminate)
                {
                    _isRunning = false;
                    yield break;
                }

                _isRunning = true;
                
                if (OnTimerUpdated != null)
                {
                    TimeSpan time = _unlockTime - DateTime.Now;
                    // The translation is used as a string.Format pattern with arguments hours,
                    // minutes, seconds, and days for the day pattern. Example: 1 d 2 h 3 m 4 s
                    // left picks the day pattern with (2, 3, 4, 1) and reports 93784 seconds. 45
                    // minutes left picks the minutes pattern.
                    if (time.TotalDays >= 1)
                    {
                        OnTimerUpdated(string.Format(DaysTranslation, time.Hours, time.Minutes, time.Seconds, time.Days), (int) time.TotalSeconds, false);
                    }
                    else if (time.Hours >= 1)
                    {
                        OnTimerUpdated(string.Format(HoursTranslation, time.Hours, time.Minutes, time.Seconds), (int) time.TotalSeconds, false);
                    }
                    else
                    {
                        OnTimerUpdated(string.Format(MinutesTranslation, time.Hours, time.Minutes, time.Seconds), (int) time.TotalSeconds, false);
                    }
                }
                
                // MEC's Timing.WaitForSeconds suspends this coroutine for
                // UpdateFrequencyInSeconds.
                yield return Timing.WaitForSeconds(UpdateFrequencyInSeconds);
            }

            // Terminate set during the last wait ends the timer without raising completion.
            if (Terminate)
            {
                _isRunning = false;
                yield break;
            }

            //Execute On Complete delegate
            if (OnTimerComplete != null && _isRunning)
            {
                OnTimerComplete(this, new TimerCompleteArgs());
            }

            OnTimerUpdated?.Invoke(string.Empty, 0, true);
            _isRunning = false;
        }

        /// <summary>
        /// Within this method the loop ends only through the Terminate branch. A count-up therefore
        /// runs until Terminate is set.
        /// </summary>
        private IEnumerator<float> CountUp(DateTime from)
        {
            if (_isRunning)
            {
                yield break;
            }

            _isRunning = true;
            while (_isRunning)
            {
                if (Terminate)
                {
                    _isRunning = false;

                    yield break;
                }

                if (OnTimerUpdated != null)
                {
                    // Example: a start 90 minutes ago gives Hours = 1, so the hours pattern gets
                    // (1, 30, 0) and 5400 seconds.
                    TimeSpan time = DateTime.Now - from;
                    if (time.TotalDays >= 1)
                    {
                        OnTimerUpdated(string.Format(DaysTranslation, time.Hours, time.Minutes, time.Seconds, time.Days),
                            (int) time.TotalSeconds, false);
                    }
                    else if (time.Hours >= 1)
                    {
                        OnTimerUpdated(string.Format(HoursTranslation, time.Hours, time.Minutes, time.Seconds), (int) time.TotalSeconds,
                            false);
                    }
                    else
                    {
                        OnTimerUpdated(string.Format(MinutesTranslation, time.Hours, time.Minutes, time.Seconds), (int) time.TotalSeconds,
                            false);
                    }
                }

                yield return Timing.WaitForSeconds(UpdateFrequencyInSeconds);
            }

            if (Terminate)
            {
                _isRunning = false;

                yield break;
            }

            OnTimerUpdated?.Invoke(string.Empty, 0, true);
            _isRunning = false;
        }

        #endregion
    }
