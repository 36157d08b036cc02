/*
 * Shows one reward trail effect. Initialize positions it and lets the VFX helper style the trail
 * for the rarity roll. After spawnDelay it activates the object and triggers the Appear animation
 * at openingSpeed, then destroys the object DelayToSelfDestruct seconds later.
 */
using System.Collections;
using UnityEngine;

namespace CaldaNex.View.Source
{
    public class RewardTrail3D : MonoBehaviour
    {
        /// <summary>
        /// Hashed once, so SetTrigger does not look up the string on each call.
        /// </summary>
        private static readonly int Key_Appear = Animator.StringToHash("Appear");
        public Animator Animator;
        public float DelayToSelfDestruct;

        public SourceTable_VFXHelper VFXHelper;
        public TrailRenderer         TrailRenderer;

        public void Initialize(
                SourceTable_VFXHelper vfxHelper,
                Vector3 position,
                int rarityRoll,
                float spawnDelay,
                float openingSpeed
        )
        {
            VFXHelper = vfxHelper;
            transform.position = position;
            vfxHelper.HandleTrailEffectRarity(rarityRoll, TrailRenderer);
      
            // StartCoroutine needs this object to be active when Initialize is called. Total
            // lifetime is spawnDelay plus DelayToSelfDestruct, for example 0.3 + 2 = 2.3 s.
            StartCoroutine(DelayedAppear(spawnDelay, openingSpeed));
        }

        private IEnumerator DelayedAppear(float delay, float openingSpeed)
        {
            yield return new WaitForSeconds(delay);
            gameObject.SetActive(true);
            PlayAppearAnimation(openingSpeed);
            StartCoroutine(DelayedSelfDestruct());
        }

        private void PlayAppearAnimation(float speed)
        {
            Animator.SetTrigger(Key_Appear);
            Animator.speed = speed;
        }

        private IEnumerator DelayedSelfDestruct()
        {
            yield return new WaitForSeconds(DelayToSelfDestruct);
            Destroy(gameObject);
        }
    }
}
