using System.Collections.Generic;
using UnityEngine;

namespace CaldaNex.UI.Animation
{
    /// <summary>
    /// This class controls what happens in the UIAnimationSequencer. Different animations will trigger per group
    /// </summary>
    [System.Serializable]
    public class UIAnimationGroup : MonoBehaviour
    {
        /// <summary>
        /// The list of animation states in this animation group. All these animations will be played at the same time
        /// </summary>
        public List<AnimationState> AnimationStates;

        /// <summary>
        /// The speed that the current Delay values of the states are scaled for
        /// </summary>
        private float _appliedSpeed = 1f;
        
        /// <summary>
        /// This will go through all animation states and will set them to their initial state by calling al the Intialize
        /// methods in the states
        /// </summary>
        public void SetToInitialState()
        {
            // Only sets values; running tweens are not stopped here.
            foreach (AnimationState animationState in AnimationStates)
            {
                animationState.InitializeAnimation();
            }
        }

        /// <summary>
        /// This method will play all the animations in the group at the same time
        /// </summary>
        public void PlayAnimations()
        {
            // Every state starts in the same frame; per-state Delay values stagger them within the
            // group.
            foreach (AnimationState animationState in AnimationStates)
            {
                animationState.PlayAnimation();
            }
        }

        /// <summary>
        /// This method sets the speeds of all animation states 
        /// </summary>
        /// <param name="speed">The new value for the speed</param>
        public void SetSpeeds(float speed)
        {
            // Delay is rescaled from the previously applied speed, so repeated calls do not compound;
            // a speed of zero leaves the delays as they are.
            foreach (AnimationState animationState in AnimationStates)
            {
                animationState.Speed = speed;
                if (speed != 0f)
                {
                    animationState.Delay = animationState.Delay * _appliedSpeed / speed;
                }
            }
            if (speed != 0f)
            {
                _appliedSpeed = speed;
            }
        }

        /// <summary>
        /// This method will stop all the animations in the group
        /// </summary>
        public void StopAnimations()
        {
            foreach (AnimationState animationState in AnimationStates)
            {
                animationState.StopAnimation();
            }
        }
        
        /// <summary>
        /// This method will push all the animation states to its final values by calling all the Finalize methods of the
        /// animation states
        /// </summary>
        public void SetToFinalState()
        {
            foreach (AnimationState animationState in AnimationStates)
            {
                animationState.FinalizeAnimation();
            }
        }
    }
}
