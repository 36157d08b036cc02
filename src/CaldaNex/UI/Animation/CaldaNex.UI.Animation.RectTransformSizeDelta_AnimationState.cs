using System;
using UnityEngine;

namespace CaldaNex.UI.Animation
{
    /// <summary>
    /// This animation state takes the size delta of a RectTransform and tweens between two values
    /// </summary>
    public class RectTransformSizeDelta_AnimationState : AnimationState
    {
        /// <summary>
        /// The RectTransform to modify
        /// </summary>
        [SerializeField]
        private RectTransform _rectTransform;
        [SerializeField]
        private Vector2 _initialSizeDelta;
        [SerializeField]
        private Vector2 _finalSizeDelta;
        
        /// <summary>
        /// The starting value for the size delta
        /// </summary>
        public Vector3 InitialSizeDelta
        {
            get => _initialSizeDelta;
            set => _initialSizeDelta = value;
        }
        
        /// <summary>
        /// The final value for the size delta
        /// </summary>
        public Vector3 FinalSizeDelta
        {
            get => _finalSizeDelta;
            set => _finalSizeDelta = value;
        }
        
        public override void InitializeAnimation()
        {
            _rectTransform.sizeDelta = _initialSizeDelta;
        }

        /// <summary>
        /// Tweens width and height deltas together using the shared curve and timing.
        /// </summary>
        public override void PlayAnimation(Action callback = null)
        {
            RunInternalTween(_initialSizeDelta, _finalSizeDelta,
                (value => { _rectTransform.sizeDelta = value; }), callback);
        }
        
        /// <summary>
        /// Jumps to the end size with no tween or events.
        /// </summary>
        public override void FinalizeAnimation()
        {
            _rectTransform.sizeDelta = _finalSizeDelta;
        }
    }
}
