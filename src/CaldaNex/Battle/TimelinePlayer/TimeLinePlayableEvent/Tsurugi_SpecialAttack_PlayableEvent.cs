/*
 * Drives the Tsurugi special attack on the timeline: Attack_Event starts FireMissileFX, which
 * fires a burst of muzzle flashes and missile projectiles at the defending guard using the burst
 * size and rate stored by SetStandardAttackVariables. Unlike the standard attack, it fires no
 * signals and plays no animations itself; Repool despawns the event after a delay.
 */
using System.Collections;
using CaldaNex.Data.Battle;
using CaldaNex.Data.Battle.Character;
using CaldaNex.Data.Battle.Signals;
using CaldaNex.Effects;
using UnityEngine;
using Zenject;

namespace CaldaNex.Battle.TimelinePlayer.TimeLinePlayableEvent
{
    public class Tsurugi_SpecialAttack_PlayableEvent : Timeline_PlayableEvent, ITimeLine_PlayableEvent
    {
        public void SetStandardAttackVariables(int burstSize, float rateOfFire)
        {
            this.burstSize = burstSize;
            this.rateOfFire = rateOfFire;
        }
        
        public override void Attack_Event()
        {
            var actionId = DefendAction.Data.Id;
        
            StartCoroutine(FireMissileFX(TimelineController.ActionSequence.Attacker, burstSize, rateOfFire));
        }
        
        public IEnumerator FireMissileFX(GuardObject unit, int burstSize, float rateOfFire)
        {
            // Shots are spaced 60 / rateOfFire seconds apart, e.g. 30 per minute gives 2 seconds;
            // a burstSize of 0 fires nothing.
            var rateOfFireInSec = 60 / rateOfFire;
            for (int i = 0; i < burstSize; i++)
            {
                GuardObject firedTarget = DefendingSquad[DefendAction.UnitIndex];

                MuzzlePool
                    ?.Spawn(
                        unit.particleSpawnPosition.transform.position,
                        Quaternion.LookRotation(unit.particleSpawnPosition.transform.right))
                    ?.Repool(2f);

                // Against Evade the missile carries no shot data or impact callback, and no missed
                // signal is fired.
                if (DefendAction.Data.Id == ActionId.Evade)
                {
                    ProjectilePool?.Spawn(
                        new Timeline_ProjectileBase.Data(
                            unit.particleSpawnPosition.transform.position
                            + unit.particleSpawnPosition.transform.right,
                            Quaternion.LookRotation(unit.particleSpawnPosition.transform.right),
                            firedTarget)
                    );
                }
                else
                {
                    // Hits use Tsurugi special shot data that is never critical, and the last
                    // missile of the burst is flagged isLastHit.
                    var specialProjectile = ProjectilePool?.Spawn(new Timeline_ProjectileBase.Data(
                        unit.particleSpawnPosition.transform.position
                        + unit.particleSpawnPosition.transform.right,
                        Quaternion.LookRotation(unit.particleSpawnPosition.transform.right),
                        firedTarget,
                        SpecialShotData.Factory.CreateData_Tsurugi(isCritical: false),
                        OnProjectileImpact
                    ));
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
            // After the wait, the event returns to its pool only while Spawned is set, so a
            // despawn that already happened is not repeated.
            yield return new WaitForSeconds(seconds);

            if (Spawned)
            {
                MyPool.Despawn(this);
            }
        }
    }
}
