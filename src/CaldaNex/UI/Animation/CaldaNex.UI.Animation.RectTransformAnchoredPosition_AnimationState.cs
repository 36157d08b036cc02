using System;
using UnityEngine;

namespace CaldaNex.UI.Animation
{
    /// <summary>
    /// This animation state takes the anchored position of a RectTransform and tweens between two values
    /// </summary>
    public class RectTransformAnchoredPosition_AnimationState : AnimationState
    {
        /// <summary>
        /// The RectTransform to modify
        /// </summary>
        [SerializeField]
        private RectTransform _rectTransform;
        [SerializeField]
        private Vector2 _initialAnchoredPosition;
        [SerializeField]
        private Vector2 _finalAnchoredPosition;
        
        /// <summary>
        /// The starting value for the anchored position
        /// </summary>
        public Vector3 InitialAnchoredPosition
        {
            get => _initialAnchoredPosition;
            set => _initialAnchoredPosition = value;
        }
        
        /// <summary>
        /// The final value for the anchored position
        /// </summary>
        public Vector3 FinalAnchoredPosition
        {
            get => _finalAnchoredPosition;
            set => _finalAnchoredPosition = value;
        }
        
        public override void InitializeAnimation()
        {
            _rectTransform.anchoredPosition = _initialAnchoredPosition;
        }

        /// <summary>
        /// Tweens as Vector2, so only the x and y of the anchored position change.
        /// </summary>
        public override void PlayAnimation(Action callback = null)
        {
            RunInternalTween(_initialAnchoredPosition, _finalAnchoredPosition,
                (value => { _rectTransform.anchoredPosition = value; }), callback);
        }
        
        /// <summary>
        /// Sets the end position directly without raising OnStarted or OnFinished.
        /// </summary>
        public override void FinalizeAnimation()
        {
            _rectTransform.anchoredPosition = _finalAnchoredPosition;
        }
    }
}
