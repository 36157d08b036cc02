/*
 * Plays the Aegis special attack on the attack cue. It places a muzzle effect in front of the
 * defending unit. It fires a guard-attack signal unless the defend action's id is 5, then applies
 * impact to the defender at once. The muzzle is returned to its pool after two seconds. Repool
 * lets this event object despawn itself after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using CaldaNex.Data.Battle;
using CaldaNex.Data.Battle.Character;
using CaldaNex.Data.Battle.Signals;
using UnityEngine;
using Zenject;

namespace CaldaNex.Battle.TimelinePlayer.TimeLinePlayableEvent
{
    public class Aegis_SpecialAttack_PlayableEvent : Timeline_PlayableEvent, ITimeLine_PlayableEvent
    {
        [Inject]
        private SignalBus _signalBus;

        public override void Attack_Event()
        {
            base.Attack_Event();

            var muzzlePos = DefendingSquad[DefendAction.UnitIndex].transform.position;
            muzzlePos += DefendingSquad[DefendAction.UnitIndex].transform.forward * 3;
            // Collider bounds extents are half sizes, so this lifts the point half the defender's
            // height above the spot three units ahead. For example, a unit 2 tall gives a lift of
            // 1.
            var muzzlePosition = new Vector3(muzzlePos.x, muzzlePos.y + DefendingSquad[DefendAction.UnitIndex].GetComponent<Collider>().bounds.extents.y, muzzlePos.z);
            
            if (DefendAction.Data.Id != 5)
            {
                _signalBus.Fire(new GuardAttackStartedSignal(SpecialShotData.Factory.CreateData_Aegis(false), DefendAction.Data.StatsStructureDelta.Health.GetValueOrDefault(), AttackingSquad[AttackAction.UnitIndex], new List<GuardObject>() { DefendingSquad[DefendAction.UnitIndex] }));
            }
            
            var muzzle = MuzzlePool?.Spawn(muzzlePosition, Quaternion.LookRotation(-DefendingSquad[DefendAction.UnitIndex].transform.forward));

            // Impact is applied right away, not through a travelling projectile.
            OnProjectileImpact(DefendingSquad[DefendAction.UnitIndex], SpecialShotData.Factory.CreateData_Aegis(false), DefendingSquad[DefendAction.UnitIndex].transform, true);

            muzzle?.Repool(2f);
        }

        public void Repool(float rePoolAfter)
        {
            StartCoroutine(DespawnInSeconds(rePoolAfter));
        }

        private IEnumerator DespawnInSeconds(float seconds)
        {
            yield return new WaitForSeconds(seconds);

            // The Spawned check avoids despawning an object that has already left its pool.
            if (Spawned)
            {
                MyPool.Despawn(this);
            }
        }
    }
}
