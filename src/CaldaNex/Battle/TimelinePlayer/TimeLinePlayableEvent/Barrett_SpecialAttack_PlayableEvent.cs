/*
 * Plays the Barrett special attack as timeline cues. On the aim cue, the attacker starts a
 * charge-up animation and takes the first pre-attack action's stats. On the attack cue, a
 * guard-attack signal is fired, or the defender dodges when the defend action is a dodge. A
 * coroutine then fires a burst of muzzle flashes and projectiles. On the hit cue, the attacker
 * returns to idle and the post-attack and post-defend stat changes are applied.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Data.Battle;
using CaldaNex.Data.Battle.Character;
using CaldaNex.Data.Battle.Signals;
using CaldaNex.Effects;
using UnityEngine;
using Zenject;

namespace CaldaNex.Battle.TimelinePlayer.TimeLinePlayableEvent
{
    public class Barrett_SpecialAttack_PlayableEvent : Timeline_PlayableEvent, ITimeLine_PlayableEvent
    {
        [Inject]
        private SignalBus _signalBus;

        public override void Aim_Event()
        {
            AttackingSquad[AttackAction.UnitIndex].GuardAnimationController.PlayAnimation_ChargeUpSpecial(null);

            // Only the first matching pre-attack action in the sequence is applied. If there is
            // none, no stats change.
            var preAttackAction = TimelineController.ActionSequence.Actions.FirstOrDefault(x => x.Data.Id.IsPreAttack());
            if (preAttackAction != null)
            {
                AttackingSquad[preAttackAction.UnitIndex].UpdateStats(preAttackAction);
            }
        }
        
        public override void Attack_Event()
        {
            // A missing delta or a missing crit flag both count as a non-crit.
            var isCrit = false;
            if (AttackAction.Data.StatsStructureDelta?.IsCrit != null)
            {
                isCrit = AttackAction.Data.StatsStructureDelta.IsCrit.Value;
            }

            if (!DefendAction.Data.Id.IsDodge())
            {
                _signalBus.Fire(new GuardAttackStartedSignal(SpecialShotData.Factory.CreateData_Barrett(isCrit), DefendAction.Data.StatsStructureDelta.Health.GetValueOrDefault(), AttackingSquad[AttackAction.UnitIndex], new List<GuardObject>() { DefendingSquad[DefendAction.UnitIndex] }));
            }
            else
            {
                DefendingSquad[DefendAction.UnitIndex].GuardAnimationController.PlayAnimation_Dodge(null);
            }
            // The burst starts whether the defender dodged or not. Only the projectiles' payload
            // differs.
            StartCoroutine(FireMissileFX(TimelineController.ActionSequence.Attacker, burstSize, rateOfFire, isCrit));
        }

        public override void Hit_Event()
        {
            AttackingSquad[AttackAction.UnitIndex].GuardAnimationController.PlayAnimation_Idle(null);
            
            // This picks the first post-attack action, despite the variable's name.
            var preAttackAction = TimelineController.ActionSequence.Actions.FirstOrDefault(x => x.Data.Id.IsPostAttack());
            if (preAttackAction != null)
            {
                AttackingSquad[preAttackAction.UnitIndex].UpdateStats(preAttackAction);
            }

            // Post-defend actions that are destroyed ids are skipped here, so those stats are not
            // applied on hit.
            var postDefendAction = TimelineController.ActionSequence.Actions.FirstOrDefault(x => x.Data.Id.IsPostDefend() && !x.Data.Id.IsDestroyed());
            if (postDefendAction != null)
            {
                DefendingSquad[postDefendAction.UnitIndex].UpdateStats(postDefendAction);
            }
        }

        public IEnumerator FireMissileFX(GuardObject unit, int burstSize, float rateOfFire, bool isCrit)
        {
            // rateOfFire is rounds per minute, so the delay between shots is 60 divided by it. For
            // example, 600 RPM gives 0.1 s per shot.
            var nextFire = 60 / rateOfFire; // Convert RPM into time
            for (var i = 0; i < burstSize; i++)
            {
                AttackingSquad[AttackAction.UnitIndex].GuardAnimationController.PlayAnimation_AttackSpecial(null);

                var targetController = DefendingSquad[DefendAction.UnitIndex];

                var muzzle = MuzzlePool?.Spawn(unit.particleSpawnPosition.transform.position, Quaternion.LookRotation(unit.particleSpawnPosition.transform.right));
                muzzle?.Repool(2f);
                
                // Against an Evade, projectiles are spawned with no shot data and no impact
                // callback, so they fly without hitting.
                if (DefendAction.Data.Id == ActionId.Evade)
                {
                    ProjectilePool?.Spawn(new Timeline_ProjectileBase.Data(unit.particleSpawnPosition.transform.position + unit.particleSpawnPosition.transform.right * 1, Quaternion.LookRotation(unit.particleSpawnPosition.transform.right), targetController, null, null));
                }
                else
                {
                    var projectile = ProjectilePool?.Spawn(new Timeline_ProjectileBase.Data(unit.particleSpawnPosition.transform.position + unit.particleSpawnPosition.transform.right * 1, Quaternion.LookRotation(unit.particleSpawnPosition.transform.right), targetController, SpecialShotData.Factory.CreateData_Barrett(isCrit), OnProjectileImpact));
                    // Only the final round of the burst (i == burstSize - 1) is flagged as the
                    // last hit. With burstSize 5, that is i = 4.
                    projectile.isLastHit = i >= burstSize - 1;
                }

                yield return new WaitForSeconds(nextFire);
            }
        }
        
        /// <summary>
        /// Starts a coroutine on this object that despawns it after the given number of seconds.
        /// </summary>
        public void Repool(float rePoolAfter)
        {
            StartCoroutine(DespawnInSeconds(rePoolAfter));
        }

        private IEnumerator DespawnInSeconds(float seconds)
        {
            yield return new WaitForSeconds(seconds);

            if (Spawned)
            {
                MyPool.Despawn(this);
            }
        }
    }
}
