using System;
using System.Collections;
using I2.Loc;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

namespace CaldaNex.UI.Animation
{
    /// <summary>
    /// Animation state used on UIAnimationSequence
    /// </summary>
    public abstract class AnimationState : MonoBehaviour
    {
        [TabGroup("Animation")]
        public float Delay;
        [TabGroup("Animation")]
        public float Duration;
        [TabGroup("Animation")]
        public AnimationCurve AnimationCurve;
        [TabGroup("Animation")]
        public float Speed = 1f;
        [TabGroup("Animation")]
        public UnityEvent OnStarted;
        [TabGroup("Animation")]
        public UnityEvent OnFinished;
        
        private Coroutine _coroutine;
        private float _timer;

        /// <summary>
        /// Sets all values to the initial values
        /// </summary>
        public abstract void InitializeAnimation();
        /// <summary>
        /// Plays the tween
        /// </summary>
        /// <param name="callback">Callback on tween complete</param>
        public abstract void PlayAnimation(Action callback = null);

        /// <summary>
        /// Sets all values to the final values
        /// </summary>
        public abstract void FinalizeAnimation();
        
        
        /// <summary>
        /// Stops the animation coroutine immediately and invokes OnFinished.
        /// </summary>
        public void StopAnimation()
        {
            // StopCoroutine leaves the value where it was, so a stopped tween is not snapped to
            // its final state.
            if (_coroutine != null)
                StopCoroutine(_coroutine);
            OnFinished?.Invoke();
            
        }

        /// <summary>
        /// Stops the tween so the update callback does not touch components that are being
        /// destroyed.
        /// </summary>
        private void OnDestroy()
        {
            if (_coroutine != null)
                StopCoroutine(_coroutine);
        }

        /// <summary>
        /// Tweens a float value
        /// </summary>
        /// <param name="initialValue">The float we start from</param>
        /// <param name="finalValue">The float we tween to</param>
        /// <param name="updateCallback">Action used when updating the value</param>
        /// <param name="completeCallback">Callback action on tween complete</param>
        protected void RunInternalTween(float initialValue,
            float finalValue,Action<float> updateCallback, Action completeCallback = null)
        {
            // A second call stops the earlier tween before starting the new one.
            if (_coroutine != null)
                StopCoroutine(_coroutine);
            _coroutine = StartCoroutine(InternalFloatTweenCoroutine(initialValue, finalValue,
                updateCallback, completeCallback));
        }
        
        /// <summary>
        /// Tweens a Vector2
        /// </summary>
        /// <param name="initialValue">The value we start from</param>
        /// <param name="finalValue">The value we tween to</param>
        /// <param name="updateCallback">Action used when updating the value</param>
        /// <param name="completeCallback">Callback action on tween complete</param>
        protected void RunInternalTween(Vector2 initialValue,
            Vector2 finalValue,Action<Vector2> updateCallback, Action completeCallback = null)
        {
            if (_coroutine != null)
                StopCoroutine(_coroutine);
            _coroutine = StartCoroutine(InternalVector2TweenCoroutine(initialValue, finalValue,
                updateCallback, completeCallback));
        }
        
        /// <summary>
        /// Tweens a Vector3
        /// </summary>
        /// <param name="initialValue">The value we start from</param>
        /// <param name="finalValue">The value we tween to</param>
        /// <param name="updateCallback">Action used when updating the value</param>
        /// <param name="completeCallback">Callback action on tween complete</param>
        protected void RunInternalTween(Vector3 initialValue,
            Vector3 finalValue,Action<Vector3> updateCallback, Action completeCallback = null)
        {
            if (_coroutine != null)
                StopCoroutine(_coroutine);
            _coroutine = StartCoroutine(InternalVector3TweenCoroutine(initialValue, finalValue,
                updateCallback, completeCallback));
        }

        /// <summary>
        /// Waits Delay seconds unscaled by Speed, then runs Duration in Speed-scaled time; with
        /// Speed 2 and Duration 1 the tween ends after about 0.5 seconds of real time.
        /// </summary>
        IEnumerator InternalFloatTweenCoroutine(float initialValue, float finalValue, Action<float> updateCallback,
            Action completeCallback = null)
        {
            // OnStarted fires when the coroutine starts, before the delay, so listeners hear it
            // even when Delay is long.
            OnStarted?.Invoke();
            _timer = 0f;
            while (_timer<Delay)
            {
                _timer += Time.deltaTime;
                yield return null;
            }

            _timer = 0f;
            // With Duration zero the loop is skipped and the final call samples the curve at 1.
            while(_timer<Duration)
            {
                // The curve is sampled at timer divided by Duration, so a curve keyed over 0..1
                // covers the whole tween.
                updateCallback?.Invoke(Mathf.Lerp(initialValue, finalValue, AnimationCurve.Evaluate(_timer/Duration)));
                _timer += Time.deltaTime*Speed;
                yield return null;
            }

            // The loop exits with the timer at or past Duration, so this last call samples the
            // curve at 1 or slightly above, landing on or just beyond the final value.
            updateCallback?.Invoke(Mathf.Lerp(initialValue, finalValue, AnimationCurve.Evaluate(Duration > 0f ? _timer/Duration : 1f)));
            completeCallback?.Invoke();
            
            // OnFinished fires after completeCallback; StopAnimation also fires it, so a stopped
            // tween still reports finishing.
            OnFinished?.Invoke();
        }
        
        IEnumerator InternalVector2TweenCoroutine(Vector2 initialValue, Vector2 finalValue, Action<Vector2> updateCallback,
            Action completeCallback = null)
        {
            OnStarted?.Invoke();
            
            _timer = 0f;
            while (_timer<Delay)
            {
                _timer += Time.deltaTime;
                yield return null;
            }

            _timer = 0f;
            while(_timer<Duration)
            {
                updateCallback?.Invoke(Vector2.Lerp(initialValue, finalValue, AnimationCurve.Evaluate(_timer/Duration)));
                _timer += Time.deltaTime*Speed;
                yield return null;
            }

            updateCallback?.Invoke(Vector2.Lerp(initialValue, finalValue, AnimationCurve.Evaluate(Duration > 0f ? _timer/Duration : 1f)));
            completeCallback?.Invoke();
            
            OnFinished?.Invoke();
        }
        
        IEnumerator InternalVector3TweenCoroutine(Vector3 initialValue, Vector3 finalValue, Action<Vector3> updateCallback,
            Action completeCallback = null)
        {
            OnStarted?.Invoke();
            _timer = 0f;
            while (_timer<Delay)
            {
                _timer += Time.deltaTime;
                yield return null;
            }

            _timer = 0f;
            while(_timer<Duration)
            {
                updateCallback?.Invoke(Vector3.Lerp(initialValue, finalValue, AnimationCurve.Evaluate(_timer/Duration)));
                _timer += Time.deltaTime*Speed;
                yield return null;
            }

            updateCallback?.Invoke(Vector3.Lerp(initialValue, finalValue, AnimationCurve.Evaluate(Duration > 0f ? _timer/Duration : 1f)));
            completeCallback?.Invoke();
            
            OnFinished?.Invoke();
        }
    }
}
