/*
 * Drives a standard gun attack on the timeline, with Aim_Event, Attack_Event and Hit_Event each
 * handling one stage: animating the attacking guard and applying the sequence's pre-attack,
 * post-attack and post-defend stat actions. Attack_Event announces the hit through the SignalBus
 * or plays the defender's dodge, then starts FireFX, which fires a burst of muzzle flashes and
 * projectiles using the burst size and rate stored by SetStandardAttackVariables. Repool despawns
 * the event after a delay.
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
    public class StandardAttack_PlayableEvent : Timeline_PlayableEvent, ITimeLine_PlayableEvent
    {
        [Inject] private SignalBus _signalBus;

        public void SetStandardAttackVariables(int burstSize, float rateOfFire)
        {
            this.burstSize = burstSize;
            this.rateOfFire = rateOfFire;
        }

        public override void Aim_Event()
        {
            AttackingSquad[AttackAction.UnitIndex].GuardAnimationController
                .PlayAnimation_ChargeUpAttack();

            // Only the first pre-attack action in the sequence is applied, and to the unit its own
            // UnitIndex names, which may differ from the attacking unit; with none, stats stay
            // unchanged.
            var stance = TimelineController.ActionSequence.Actions
                .FirstOrDefault(x => ActionIdHelper.IsPreAttack(x.Data.Id));

            if (stance != null)
            {
                AttackingSquad[stance.UnitIndex].UpdateStats(stance);
            }
        }

        public override void Attack_Event()
        {
            var isCrit = false;

            // A missing stats delta or an unset IsCrit both leave the shot non-critical.
            if (AttackAction.Data.StatsStructureDelta?.IsCrit != null)
            {
                isCrit = AttackAction.Data.StatsStructureDelta.IsCrit.Value;
            }

            // A dodge skips the attack-started signal, so no health change is announced for the
            // defender; a null Health delta is sent as its type's default.
            if (!ActionIdHelper.IsDodge(DefendAction.Data.Id))
            {
                _signalBus.Fire(new GuardAttackStartedSignal
                (
                    TimelineController.ActionSequence.ShotData,
                    DefendAction.Data.StatsStructureDelta.Health ?? default,
                    AttackingSquad[AttackAction.UnitIndex],
                    new List<GuardObject> { DefendingSquad[DefendAction.UnitIndex] }
                ));
            }
            else
            {
                DefendingSquad[DefendAction.UnitIndex]
                    .GuardAnimationController
                    .PlayAnimation_Dodge();
            }

            StartCoroutine(FireFX
            (
                TimelineController.ActionSequence.Attacker,
                burstSize,
                rateOfFire,
                isCrit
            ));
        }

        public override void Hit_Event()
        {
            AttackingSquad[AttackAction.UnitIndex].GuardAnimationController.PlayAnimation_Idle();
        
            var stance = TimelineController.ActionSequence.Actions
                .FirstOrDefault(x => ActionIdHelper.IsPostAttack(x.Data.Id));

            if (stance != null)
            {
                AttackingSquad[stance.UnitIndex].UpdateStats(stance);
            }

            // Destroyed actions are excluded here even when they count as post-defend.
            var stanceDef = TimelineController.ActionSequence.Actions
                .FirstOrDefault(x => ActionIdHelper.IsPostDefend(x.Data.Id) && !ActionIdHelper.IsDestroyed(x.Data.Id));

            if (stanceDef != null)
            {
                DefendingSquad[stanceDef.UnitIndex].UpdateStats(stanceDef);
            }
        }
    
        public IEnumerator FireFX(GuardObject unit, int burstSize, float rateOfFire, bool isCritical)
        {
            // rateOfFire is shots per minute; 120 gives 0.5 seconds between shots. A rate of zero
            // gives an infinite wait, so the burst stops after its first shot.
            var rateOfFireInSec = 60 / rateOfFire;
            for (int i = 0; i < burstSize; i++)
            {
                AttackingSquad[AttackAction.UnitIndex].GuardAnimationController
                    .PlayAnimation_AttackAttack();

                GuardObject fired_target = DefendingSquad[DefendAction.UnitIndex];

                MuzzlePool?.Spawn(
                    unit.particleSpawnPosition.transform.position,
                    Quaternion.LookRotation(unit.particleSpawnPosition.transform.right))
                        ?.Repool(2f);

                Vector3 pos = unit.particleSpawnPosition.transform.position
                    + unit.particleSpawnPosition.transform.right;
                Quaternion rot = Quaternion.LookRotation(unit.particleSpawnPosition.transform.right);

                // An evading defender still gets a projectile, but with no shot data or impact
                // callback, and a missed signal is fired for the attacker.
                if (DefendAction.Data.Id == ActionId.Evade)
                {
                    ProjectilePool?.Spawn(new Timeline_ProjectileBase.Data(pos, rot, fired_target, null));
                    _signalBus.Fire(new GuardMissedSignal(unit));
                }
                else
                {
                    var specialProjectile = ProjectilePool?.Spawn(new Timeline_ProjectileBase.Data(
                        pos,
                        rot,
                        fired_target,
                        StandardShotData.Factory.CreateData_Generic(isCritical),
                        OnProjectileImpact
                    ));
                    // Marks only the final shot, e.g. the third when burstSize is 3 (i = 2).
                    specialProjectile.isLastHit = i == burstSize - 1;
                }
                yield return new WaitForSeconds(rateOfFireInSec);
            }
        }

        public void Repool(float rePoolAfter)
        {
            StartCoroutine(DespawnInSeconds(rePoolAfter));
        }

        IEnumerator DespawnInSeconds(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            // Stops every coroutine on this component, including a FireFX burst still running,
            // before the event goes back to the pool.
            StopAllCoroutines();

            if (Spawned)
            {
                MyPool?.Despawn(this);
            }
        }
        
    }
}
