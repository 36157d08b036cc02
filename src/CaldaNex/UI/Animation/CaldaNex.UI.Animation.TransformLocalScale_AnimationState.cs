using System;
using UnityEngine;

namespace CaldaNex.UI.Animation
{
    /// <summary>
    /// Animation state that tweens the local scale of a transform
    /// </summary>
    public class TransformLocalScale_AnimationState : AnimationState
    {
        /// <summary>
        /// The Transform to modify
        /// </summary>
        [SerializeField]
        private Transform _transform;
        /// <summary>
        /// Public fields, unlike the other states, so the inspector and code write them directly.
        /// </summary>
        public Vector3 InitialLocalScale;
        public Vector3 FinalLocalScale;
        
        public override void InitializeAnimation()
        {
            _transform.localScale = InitialLocalScale;
        }

        /// <summary>
        /// Scales all three axes together along the shared curve.
        /// </summary>
        public override void PlayAnimation(Action callback = null)
        {
            RunInternalTween(InitialLocalScale, FinalLocalScale,
                (value => { _transform.localScale = value; }), callback);
        }
        
        public override void FinalizeAnimation()
        {
            _transform.localScale = FinalLocalScale;
        }
    }
}
