/*
 * Waits, one frame at a time, for an Animator's base-layer state with a given short-name hash to
 * start and then finish, optionally calling a callback at the end. The coroutines run through an
 * injected coroutine controller. Both public entry points start nothing when the Animator's
 * GameObject is inactive in the hierarchy. The coroutines stop early, without the callback, if
 * that object becomes inactive or the Animator is destroyed.
 */
using System.Collections.Generic;
using CaldaNex.Interfaces;
using MovementEffects;
using UnityEngine;
using Zenject;

public class AnimationWait
{
  private ICoroutineController _coroutineHelper;

  [Inject]
  public AnimationWait(ICoroutineController aCoroutineHelper)
  {
    _coroutineHelper = aCoroutineHelper;
  }
 

  public void WaitForAnimation(Animator aAnim, int aAnimHash, System.Action aCallback)
  {
    if(!aAnim.gameObject.activeInHierarchy)
    {
      return;
    }

    _coroutineHelper.RunCoroutine(Wait(aAnim, aAnimHash, aCallback));
  }
  public void WaitForAnimation(Animator aAnim, int aAnimHash)
  {
    if (!aAnim.gameObject.activeInHierarchy)
    {
      return;
    }

    _coroutineHelper.RunCoroutine(Wait(aAnim, aAnimHash));
  }

  private IEnumerator<float> Wait(Animator aAnim, int aAnimHash, System.Action aCallback)
  {
    bool hasStarted = false;
    // The loop continues until the state has been seen playing at least once and has then stopped
    // playing; a state that never starts keeps this polling every frame until the object
    // deactivates.
    while(AnimatorIsPlaying(aAnim, aAnimHash) || !hasStarted)
    {
      if(!aAnim.gameObject.activeInHierarchy)
      {
        yield break;
      }

      if(AnimatorIsPlaying(aAnim, aAnimHash) && !hasStarted)
      {
        hasStarted = true;
      }

      yield return Timing.WaitForOneFrame;

      if(aAnim == null)
      {
        yield break;
      }
    }
    
    // Reached only after the state was seen playing and then stopped counting as playing; early
    // exits skip the callback.
    aCallback();
  }
  
  private IEnumerator<float> Wait(Animator aAnim, int aAnimHash)
  {
    bool hasStarted = false;
    while(AnimatorIsPlaying(aAnim, aAnimHash) || !hasStarted)
    {
      if(!aAnim.gameObject.activeInHierarchy)
      {
        yield break;
      }

      if(AnimatorIsPlaying(aAnim, aAnimHash) && !hasStarted)
      {
        hasStarted = true;
      }

      yield return Timing.WaitForOneFrame;

      if(aAnim == null)
      {
        yield break;
      }
    }
  }

  bool AnimatorIsPlaying(Animator animator) {
    if(!animator.gameObject.activeInHierarchy)
      return false;

    // Normalized time below 1 counts as playing, so a looping state counts as finished once its
    // first cycle passes 1.
    return animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f;
  }

  public bool AnimatorIsPlaying(Animator animator, int aAnimHash) {
    if(!animator.gameObject.activeInHierarchy) {
      return false;
    }

    if(AnimatorIsPlaying(animator))
    {
      return aAnimHash.Equals(animator.GetCurrentAnimatorStateInfo(0).shortNameHash);
    }

    return false;
  }
       
  
}
