/*
 * Composite fusion effect that plays its listed child effects one at a time, in list order,
 * checking once per frame until each reports IsFinished before starting the next. Each child that
 * is itself targeted receives the stored targets and the current guard object, and every child
 * shares this effect's OnHit.
 */
using System.Collections;
using System.Collections.Generic;
using CaldaNex.Battle.Interfaces;
using UnityEngine;

namespace CaldaNex.Effects
{
    public class MultiFusionEffect : FusionEffect, IBattleEffectTargeted, IBattleEffect
    {
        private List<Transform> _targets = new List<Transform>();
        public List<FusionEffect> Effects = new List<FusionEffect>();

        protected override IEnumerator PlayParticles()
        {
            foreach (var particle in Effects)
            {
                if (particle is IBattleEffectTargeted)
                {
                    var battleParticle = particle as IBattleEffectTargeted;
                    battleParticle.SetTarget(_targets);
                    battleParticle.guardObject = guardObject;
                }

                particle.OnHit = OnHit;
                particle.Play();
                while (particle.IsFinished == false)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
        }

        /// <summary>
        /// Hands this effect back to the resource handler when one is set; with none assigned
        /// nothing is released.
        /// </summary>
        protected override void OnStop()
        {
            _BattleResourceHandler?.Dispose(this);
        }

        #region BattleParticles

        GameObject IBattleEffect.gameObject => base.gameObject;
        public CaldaNex.Data.Battle.Character.GuardObject guardObject { get; set; }
        public int Id { get; set; }

        public void SetTarget(List<Transform> targets)
        {
            // Stores the caller's list reference, not a copy, so later changes to that list are
            // seen when children are played.
            _targets = targets;
        }

        #endregion
    }
}
