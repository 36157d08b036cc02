using System;
using UnityEngine;

namespace CaldaNex.UI.Animation
{
    /// <summary>
    /// Animation state that fades a CanvasGroup's alpha
    /// </summary>
    public class CanvasGroupAlpha_AnimationState : AnimationState
    {
        /// <summary>
        /// The CanvasGroup to fade
        /// </summary>
        [SerializeField]
        private CanvasGroup _canvasGroup;
        [SerializeField]
        private float _initialAlpha;
        [SerializeField]
        private float _finalAlpha;
        
        /// <summary>
        /// The starting value for the alpha
        /// </summary>
        public float InitialAlpha
        {
            get => _initialAlpha;
            set => _initialAlpha = value;
        }
        
        /// <summary>
        /// The final value for the alpha
        /// </summary>
        public float FinalAlpha
        {
            get => _finalAlpha;
            set => _finalAlpha = value;
        }
        
        /// <summary>
        /// Writes the start alpha directly so the group can be reset before playing.
        /// </summary>
        public override void InitializeAnimation()
        {
            _canvasGroup.alpha = _initialAlpha;
        }

        /// <summary>
        /// The callback is handed to the tween and runs once the fade completes, before OnFinished.
        /// </summary>
        public override void PlayAnimation(Action callback = null)
        {
            RunInternalTween(_initialAlpha, _finalAlpha,
                (value => { _canvasGroup.alpha = value; }), callback);
        }
        
        /// <summary>
        /// Jumps to the end alpha with no tween and without raising OnStarted or OnFinished.
        /// </summary>
        public override void FinalizeAnimation()
        {
            _canvasGroup.alpha = _finalAlpha;
        }
    }
}
