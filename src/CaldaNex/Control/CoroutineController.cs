/*
 * A Unity behaviour that runs coroutines for code that is not itself a MonoBehaviour, using two
 * schedulers. Float enumerators go to the MovementEffects Timing runner, and plain IEnumerators go
 * to Unity's StartCoroutine on this object. Injection publishes the object as the static Instance
 * and activates its GameObject, which StartCoroutine needs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CaldaNex.Interfaces;
using MovementEffects;
using UnityEngine;

namespace CaldaNex.Control
{
    public class CoroutineController : MonoBehaviour, ICoroutineController
    {
        public static CoroutineController Instance { get; private set; }
        
        [Zenject.Inject]
        public void Construct()
        {
            Instance = this;
            gameObject.SetActive(true);
        }

        public CoroutineHandle RunAndGetCoroutine(IEnumerator<float> coroute)
        {
            return Timing.RunCoroutine(coroute);
        }
        
        public Coroutine RunAndGetCoroutine(IEnumerator coroute)
        {
            return StartCoroutine(coroute);
        }

        public void RunNextFrame(Action action)
        {
            RunCoroutine(NextFrame(action));
        }

        /// <summary>
        /// Yielding 0 to Timing pauses the coroutine until a later update before the action runs.
        /// </summary>
        IEnumerator<float> NextFrame(Action onComplete)
        {
            yield return 0;
            onComplete?.Invoke();
        }

        public void RunCoroutine(IEnumerator<float> coroute)
        {
            Timing.RunCoroutine(coroute);
        }

        public void RunCoroutine(IEnumerator coroute)
        {
            StartCoroutine(coroute);
        }

        /// <summary>
        /// Timing.KillCoroutines stops every Timing coroutine, including ones not started here.
        /// StopAllCoroutines stops only the Unity coroutines on this object.
        /// </summary>
        public void OnApplicationQuit()
        {
            Timing.KillCoroutines();
            StopAllCoroutines();
        }

        /// <summary>
        /// Does the same teardown as OnApplicationQuit, for callers that dispose the controller.
        /// </summary>
        public void Dispose()
        {
            Timing.KillCoroutines();
            StopAllCoroutines();
        }
    }
}
