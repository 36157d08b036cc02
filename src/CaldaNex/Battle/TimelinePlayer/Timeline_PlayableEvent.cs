using System.Collections.Generic;
using System.Linq;
using CaldaNex.Data.Battle;
using ActionR = CaldaNex.Data.Battle.ActionId;
using CaldaNex.Data.Battle.Character;
using CaldaNex.Data.Battle.Signals;
using CaldaNex.Effects;
using CaldaNex.Signals;
using Sirenix.OdinInspector;
using Sirenix.Utilities;
using UnityEngine;
using Zenject;

namespace CaldaNex.Battle.TimelinePlayer
{
	/// <summary>
	/// Base action Class we will be using, This has the basics for a attack plus some useful functions to process shots/value calculations and calls the animations
	/// </summary>
	public abstract class Timeline_PlayableEvent : MonoBehaviour
	{
		/// <summary>
		/// Pool the object belongs to
		/// </summary>
		public Pool MyPool;

		protected TimelineController TimelineController { get; private set; }

		//used for grabbing everything that I need
		protected int AttackingTeamId;
		protected List<GuardObject> AttackingSquad;
		protected int DefendingTeamId;
		protected List<GuardObject> DefendingSquad;
		protected CaldaNex.Data.Battle.Action AttackAction;
		protected CaldaNex.Data.Battle.Action DefendAction;
		protected CaldaNex.Data.Battle.Action DestroyAction;

		[TabGroup("Attack variables")]
		public int burstSize = 3;

		[TabGroup("Attack variables")]
		public float rateOfFire = 180f;

		//internal switch to decide which pool to use, same object with diffrent targets uses the same pool so this is needed
		protected bool Spawned = false;

		[Inject(Id = "muzzle", Optional = true)]
		protected Timeline_Particle.Pool MuzzlePool;

		[Inject(Id = "projectile", Optional = true)]
		protected Timeline_ProjectileBase.Pool ProjectilePool;

		[Inject(Id = "impact", Optional = true)]
		protected Timeline_Particle.Pool ImpactPool;

		/// <summary>
		/// OnDespawned detaches and deactivates the item. Reinitialize reloads the squads and
		/// actions from the controller passed to Spawn.
		/// </summary>
		public class Pool : MonoMemoryPool<TimelineController, Timeline_PlayableEvent>
		{
			protected override void OnCreated(Timeline_PlayableEvent item)
			{
				item.MyPool = this;
				base.OnCreated(item);
			}

			protected override void Reinitialize(TimelineController timeline, Timeline_PlayableEvent item)
			{
				item.Initialize(timeline);
				base.Reinitialize(timeline, item);
			}

			protected override void OnSpawned(Timeline_PlayableEvent item)
			{
				item.Spawned = true;
				base.OnSpawned(item);
			}

			protected override void OnDespawned(Timeline_PlayableEvent item)
			{
				item.Spawned = false;
				item.StopAllCoroutines();
				item.transform.SetParent(null);
				item.gameObject.SetActive(false);
				base.OnDespawned(item);
			}
		}

		private SignalBus _signalBus;

		/// <summary>
		/// Property injection subscribes to particle-despawn signals as soon as the bus arrives.
		/// OnDestroy must unsubscribe the same handler.
		/// </summary>
		[Inject]
		SignalBus SignalBus
		{
			set
			{
				value.Subscribe<ParticleDespawnSignal>(Despawn);
				_signalBus = value;
			}
		}

		public virtual void Initialize(TimelineController timeline)
		{
			TimelineController = timeline;

			// With no controller the squads and actions stay unset, so the event methods would
			// fail if called.
			if (TimelineController == null)
				return;

			AttackAction = TimelineController.ActionSequence.GetAttackAction();
			DefendAction = TimelineController.ActionSequence.GetDefendAction();
			DestroyAction = TimelineController.ActionSequence.GetDestroyAction();

			AttackingTeamId = AttackAction.TeamIndex;
			DefendingTeamId = DefendAction.TeamIndex;

			// Any team id other than Friendly is treated as the enemy side.
			if (AttackingTeamId == (int)TakingTeam.Player)
			{
				AttackingSquad = TimelineController.BattleResourceHandler.FriendlySquad;
				DefendingSquad = TimelineController.BattleResourceHandler.EnemySquad;
			}
			else
			{
				AttackingSquad = TimelineController.BattleResourceHandler.EnemySquad;
				DefendingSquad = TimelineController.BattleResourceHandler.FriendlySquad;
			}
		}

		//we destroy any remaining particles in the inactive item collection. this solves that annoying empty pool error.
		protected virtual void OnDestroy()
		{
			// Inactive pooled effects are not children of this object and would otherwise outlive
			// it.
			MuzzlePool?.InactiveItems.Where(p => p != null).ForEach(p => Destroy(p.gameObject));
			ImpactPool?.InactiveItems.Where(p => p != null).ForEach(p => Destroy(p.gameObject));
			ProjectilePool?.InactiveItems.Where(p => p != null).ForEach(p => Destroy(p.gameObject));

			_signalBus.Unsubscribe<ParticleDespawnSignal>(Despawn);
		}

		/// <summary>
		/// Beginning of the timeline. switches between basic and special attacks animations for the first guard
		/// </summary>
		public virtual void Aim_Event()
		{
			// Data id 1 selects the basic charge-up animation. Every other id uses the special
			// one.
			if (AttackAction.Data.Id == ActionR.Basic_Attack)
			{
				AttackingSquad[AttackAction.UnitIndex].GuardAnimationController.PlayAnimation_ChargeUpAttack();
			}
			else
			{
				AttackingSquad[AttackAction.UnitIndex].GuardAnimationController.PlayAnimation_ChargeUpSpecial();
			}

			{
				// The first action in the sequence updates the attacker's stats at aim time.
				var baseAction = TimelineController.ActionSequence.Actions[0];

				AttackingSquad[AttackAction.UnitIndex].UpdateStats(baseAction);
			}
		}

		/// <summary>
		///  The actual attacking animation of the guard objects
		/// </summary>
		public virtual void Attack_Event()
		{
			// Matches the charge-up chosen in Aim_Event.
			if (AttackAction.Data.Id == ActionR.Basic_Attack)
			{
				AttackingSquad[AttackAction.UnitIndex].GuardAnimationController.PlayAnimation_AttackAttack();
			}
			else
			{
				AttackingSquad[AttackAction.UnitIndex].GuardAnimationController.PlayAnimation_AttackSpecial();
			}
		}

		/// <summary>
		/// Usualy the default deffend, checks which action is for health and which shield ant sets it accordingly
		/// </summary>
		public virtual void Hit_Event()
		{
			var healthAction = TimelineController.ActionSequence.Actions.FirstOrDefault(x => x.Data.Id == ActionR.HealndShieldDamage);
			if (healthAction != null)
			{
				// Health, shield and pierce damage apply to the defending squad.
				DefendingSquad[healthAction.UnitIndex].UpdateStats(healthAction);
			}

			var shieldAction = TimelineController.ActionSequence.Actions.FirstOrDefault(x => x.Data.Id == ActionR.ShieldDamage);
			if (shieldAction != null)
			{
				DefendingSquad[shieldAction.UnitIndex].UpdateStats(shieldAction);
			}

			var pierceAction = TimelineController.ActionSequence.Actions.FirstOrDefault(x => x.Data.Id == ActionR.PierceShieldDamage);
			if (pierceAction != null)
			{
				DefendingSquad[pierceAction.UnitIndex].UpdateStats(pierceAction);
			}
		}

		/// <summary>
		/// Used by the projectile class to hit the garde when the projectile impacts.
		/// </summary>
		/// <param name="hitGuard"></param>
		/// <param name="shotData"></param>
		/// <param name="hitPoint"></param>
		/// <param name="isLastHit"></param>
		public virtual void OnProjectileImpact(GuardObject hitGuard, ShotData shotData, Transform hitPoint, bool isLastHit)
		{
			// The impact effect is scattered within 1 unit of the hit point and returned to its
			// pool after 2 seconds.
			var hitPosition = hitPoint.position + Random.insideUnitSphere * 1f;
			var effect = ImpactPool?.Spawn(hitPosition, hitPoint.rotation);
			effect?.Repool(2);

			// Play Shake for damaged units
			hitGuard.Defend(DefendAction, burstSize, false, isLastHit, false, DestroyAction != null);

			if (DefendAction.Data.StatsStructureDelta?.Health != null)
			{
				// A hit signal is sent only when the defend action carries a health delta.
				_signalBus.Fire(new GuardHitSignal(hitGuard, shotData, DefendAction.Data.StatsStructureDelta.Health.Value));
			}
		}

		private void Despawn(ParticleDespawnSignal signal)
		{
			// The object is reparented before despawning. OnDespawned then detaches it again, so
			// the parent only sticks when it is not spawned.
			this.transform.SetParent(signal.Parent);

			if (Spawned)
				MyPool?.Despawn(this);

			this.gameObject.SetActive(false);
		}
	}
}
