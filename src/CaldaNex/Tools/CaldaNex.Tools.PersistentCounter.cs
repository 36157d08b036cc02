/*
 * Counts calls per string key in two ways: across runs, using totals kept as JSON in persistent
 * storage, and within the current session. It warns when a key fires again within 4 seconds of its
 * previous call. The constructor loads the totals and seeds a session count and a timer for every
 * stored key. Trigger then updates all three maps, and on its first call it adds a debug-panel
 * button that prints each key's counts and timings. Dispose writes the totals back to the same
 * file.
 */
using System;
using System.Collections.Generic;
using CaldaNex.Data.Debug;
using Sirenix.Utilities;
using I2.Loc;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;

namespace CaldaNex.Tools
{
    /// <summary>
    /// Counter used to check how often certain methods are called. Throws warnings if called in short timespans.
    /// </summary>
    public class PersistentCounter : IDisposable
    {
        /// <summary>
        /// Totals across runs, keyed by the caller's string. This map is null only when the stored
        /// JSON deserializes to null, and in that case Trigger does nothing.
        /// </summary>
        Dictionary<string, int> _counterOverall;
        /// <summary>
        /// Counts since construction. Every key in _counterOverall also has an entry here and in
        /// _timeSinceLast, and the debug print relies on that.
        /// </summary>
        Dictionary<string, int> _counterSession;
        Dictionary<string, Times> _timeSinceLast;
        SignalBus _signalBus;

        /// <summary>
        /// Keeps the two latest trigger times for one key. SecondsPassed is the gap between those
        /// two times, and SinceLast is how long ago the latest one was.
        /// </summary>
        private class Times
        {
            DateTime previous;
            DateTime current;

            public Times(DateTime current)
            {
                // Both times start out equal, so SecondsPassed is zero until the first Trigger.
                previous = current;
                this.current = current;
            }

            public void Trigger()
            {
                previous = current;
                current = DateTime.Now;
            }

            public double SecondsPassed => (current - previous).TotalSeconds;
            public double SinceLast => (DateTime.Now - current).TotalSeconds;
        }

        const string counterLog = "fg_counterLog.txt";

        [Inject]
        public PersistentCounter(SignalBus signalBus)
        {
            _timeSinceLast = new Dictionary<string, Times>();
            _counterSession = new Dictionary<string, int>();
            try
            {
                if (PersistentStorage.HasFile(PersistentStorage.eFileType.Persistent, counterLog))
                {
                    _counterOverall =
                        JsonConvert.DeserializeObject<Dictionary<string, int>>(PersistentStorage.LoadFile(
                            PersistentStorage.eFileType.Persistent, counterLog));
                }
                else
                {
                    _counterOverall = new Dictionary<string, int>();
                }
            }
            catch (Exception)
            {
                _counterOverall = new Dictionary<string, int>();
            }

            // Each stored key gets a session count of 0 and a timer set to now. Its first Trigger
            // this session therefore measures from construction, but it cannot warn because the
            // session count is then only 1.
            _counterOverall?.ForEach(x =>
            {
                _counterSession.Add(x.Key, 0);
                _timeSinceLast.Add(x.Key, new Times(DateTime.Now));
            });

            _signalBus = signalBus;
            
        }

        public void Trigger(string key)
        {
            if (_counterOverall == null)
            {
                return;
            }
            
            // The debug-panel button is registered lazily, once, on the first Trigger that finds
            // the totals loaded.
            if (!subscribed)
            {
                _signalBus.Fire(new CaldaNex.Control.DebugPanel.Signal(new DebugRequest[]
                {
                    new DebugRequest()
                    {
                        action = DebugRequest.EAction.Add,
                        description = "Print Request Count",
                        text = "Write to console",
                        onClick = () =>
                        {
                            _counterOverall.ForEach(x =>
                            {
                                Debug.LogWarning($"{x.Key.Substring(x.Key.LastIndexOf('.')+1)} Total:{x.Value} Session:{_counterSession[x.Key]}. Time Since Last Call {_timeSinceLast[x.Key].SinceLast:F3} Time Between Calls {_timeSinceLast[x.Key].SecondsPassed:F3}");
                            });
                        }
                    }
                }));
                subscribed = true;
            }
            
            if (_counterOverall.ContainsKey(key))
            {
                _counterOverall[key]++;
                _counterSession[key]++;

                var times = _timeSinceLast[key];
                times.Trigger();

                // The session count check stops the first call of a session from warning. For
                // example, calls at 10 s and 12 s give SecondsPassed 2 and count 2, so a warning
                // is logged. A single call does not warn.
                if (times.SecondsPassed < 4&&_counterSession[key]>1)
                {
                    Debug.LogWarning($"{key} called in less than 4 seconds.");
                }
            }
            else
            {
                // A new key starts at 1 with its timer set to now, and no time check runs on this
                // first call.
                _counterOverall.Add(key, 1);
                _counterSession.Add(key, 1);
                _timeSinceLast.Add(key, new Times(DateTime.Now));
            }
        }


        private bool subscribed = false;
        
        /// <summary>
        /// Only the totals are saved; session counts and timings are lost when the object is
        /// disposed.
        /// </summary>
        public void Dispose()
        {
            PersistentStorage.SaveFile(PersistentStorage.eFileType.Persistent, counterLog, JsonConvert.SerializeObject(_counterOverall));
        }
    }
}
