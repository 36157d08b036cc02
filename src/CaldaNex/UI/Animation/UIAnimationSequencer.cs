using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CaldaNex.UI.Animation
{
    /// <summary>
    /// This component controls groups of animations. A sequencer can be stand-alone, and a manager can be added on top 
    /// to pass different styles to the respective play methods.
    /// </summary>
    public class UIAnimationSequencer : MonoBehaviour
    {
        /// <summary>
        /// Next sequencer to be played after this one is done
        /// </summary>
        public UIAnimationSequencer NextSequencer;
        /// <summary>
        /// The list of animation groups that contain the animations
        /// </summary>
        public List<UIAnimationGroup> UIAnimationGroups;
        /// <summary>
        /// This is how much time there is in between two animation groups playing
        /// </summary>
        public float Delay;
        /// <summary>
        /// Reference to the sequencer previously played
        /// </summary>
        [HideInInspector]
        public UIAnimationSequencer PreviousSequencer;
        
        private List<Coroutine> _playAnimationDelayCoroutines;
        private Coroutine _nextSequenceDelayCoroutine;
        private bool _isPlaying;

        /// <summary>
        /// This method will go through the UIAnimationGroups and play all the animation groups one by one
        /// individually with a certain delay in between
        /// </summary>
        public void Play(Action callback)
        {
            // The flag is set before the active check, so an inactive sequencer still counts as
            // playing and the callback is never invoked.
            _isPlaying = true;

            if (!gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Can't play animation sequence: Not active in the hierarchy.");
                return;
            }

            StopDelayedCalls();

            _playAnimationDelayCoroutines = new List<Coroutine>();
            // Group i starts at Delay times (i+1); with Delay 0.5 and three groups they start at
            // 0.5, 1.0 and 1.5 seconds, and the next step runs at 2.0.
            float delayAccumulator = Delay;
            foreach (UIAnimationGroup animationGroup in UIAnimationGroups)
            {
                Coroutine coroutine = StartCoroutine(DelayedCall(delayAccumulator, () => { animationGroup.PlayAnimations();}));
                _playAnimationDelayCoroutines.Add(coroutine);
                delayAccumulator += Delay;
            }

            // Runs one Delay after the last group starts, not after its tweens end, so long tweens
            // overlap the next sequencer.
            _nextSequenceDelayCoroutine = StartCoroutine(DelayedCall(delayAccumulator, () =>
           {
               if (NextSequencer != null)
               {
                   // Lets the next sequencer know which one chained into it.
                   NextSequencer.PreviousSequencer = this;
                   // The callback is passed down the chain and fires only at the end of the last
                   // sequencer.
                   NextSequencer.Play(callback);
               }
               else
               {
                    _playAnimationDelayCoroutines = new List<Coroutine>();
                    _nextSequenceDelayCoroutine = null;
                   callback?.Invoke();
               }
           }));
        }

        /// <summary>
        /// Stops all animations in all current and next groups
        /// </summary>
        public void Stop()
        {
            // Clearing the flag also makes any DelayedCall that is already finishing its wait skip
            // its action.
            _isPlaying = false;
            StopDelayedCalls();

            // Groups that have not started yet still get StopAnimation, which raises OnFinished on
            // each of their states.
            foreach (UIAnimationGroup uiAnimationGroup in UIAnimationGroups)
            {
                uiAnimationGroup.StopAnimations();
            }

            // Recurses down the chain; a chain that loops back on itself would recurse without
            // end.
            if (NextSequencer != null)
            {
                NextSequencer.Stop();
            }
        }

        /// <summary>
        /// Stops the group starts and the next step that are still waiting for their delay.
        /// </summary>
        private void StopDelayedCalls()
        {
            if (_playAnimationDelayCoroutines != null)
            {
                foreach (Coroutine playAnimationDelayCoroutine in _playAnimationDelayCoroutines)
                {
                    StopCoroutine(playAnimationDelayCoroutine);
                }

                _playAnimationDelayCoroutines = new List<Coroutine>();
            }
            
            if (_nextSequenceDelayCoroutine != null)
            {
                StopCoroutine(_nextSequenceDelayCoroutine);
                _nextSequenceDelayCoroutine = null;
            }
        }
        
        /// <summary>
        /// This method will go through all the animation groups and will push it to its initial state by calling 
        /// specific methods from the animations states in the groups.
        /// </summary>
        public void SetAllToInitialState()
        {
            foreach (UIAnimationGroup uiAnimationGroup in UIAnimationGroups)
            {
                uiAnimationGroup.SetToInitialState();
            }
        
            // Reaches every sequencer chained after this one, not ones before it.
            if (NextSequencer != null)
            {
                NextSequencer.SetAllToInitialState();
            }
        }
        
        /// <summary>
        /// This method will go through all the animation groups and will push it to its final state by calling 
        /// specific methods from the animations states in the groups.
        /// </summary>
        public void SetAllToFinalState()
        {
            foreach (UIAnimationGroup uiAnimationGroup in UIAnimationGroups)
            {
                uiAnimationGroup.SetToFinalState();
            }
            
            if (NextSequencer != null)
            {
                NextSequencer.SetAllToFinalState();
            }
        }

        /// <summary>
        /// This method goes through all the animation groups and sets the speeds of everything in the groups
        /// </summary>
        /// <param name="speed">The new value for the speed</param>
        public void SetAllSpeed(float speed)
        {
            foreach (UIAnimationGroup uiAnimationGroup in UIAnimationGroups)
            {
                uiAnimationGroup.SetSpeeds(speed);
            }

            // Applied along the chain, so every chained sequencer runs at the same speed.
            if (NextSequencer != null)
            {
                NextSequencer.SetAllSpeed(speed);
            }
        }
        
        /// <summary>
        /// Helper method to invoke animations after a delay.
        /// </summary>
        /// <param name="delay">The time in seconds we want to delay the method invocation.</param>
        /// <param name="callback">Action we want to trigger after the wait.</param>
        private IEnumerator DelayedCall(float delay, Action callback)
        {
            // WaitForSeconds uses scaled time, while the tweens use Time.deltaTime, which is also
            // scaled.
            yield return new WaitForSeconds(delay);
            // Checked after the wait, so Stop cancels callbacks that are still pending.
            if (_isPlaying)
            {
                callback?.Invoke();
            }
        }
    }
}
