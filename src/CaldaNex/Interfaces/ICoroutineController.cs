/*
 * Runs coroutines in two shapes: MovementEffects IEnumerator<float> returning a CoroutineHandle,
 * and Unity IEnumerator returning a Coroutine; RunNextFrame defers an Action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;

namespace CaldaNex.Interfaces
{
  public interface ICoroutineController
  {
    CoroutineHandle RunAndGetCoroutine(IEnumerator<float> coroute);

    void RunCoroutine(IEnumerator<float> coroute);

    Coroutine RunAndGetCoroutine(IEnumerator coroute);

    void RunNextFrame(Action action);

    void RunCoroutine(IEnumerator coroute);

    void Dispose();
  }
}
