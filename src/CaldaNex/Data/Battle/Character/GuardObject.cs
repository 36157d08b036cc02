/*
 * Pooled battle unit that keeps health and fusion stats, drives a character state machine together
 * with chained animations, and reports changes through a signal bus. Zenject calls Construct
 * first, which creates the state machine and effect lists, so InitializeStats and every state
 * command depend on it. Commands such as Attack, Defend and Dodge switch the state machine and
 * then play animations whose completion callbacks mostly return the guard to idle. Status visuals
 * are pairs of BattleState and pooled effect, taken from and returned to the resource handler. The
 * nested pool, factory and Setup enum control spawning and the components added for each context.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Battle.Interfaces;
using CaldaNex.Battle.Unit;
using CaldaNex.Data.Battle.Signals;
using CaldaNex.Data.Squads;
using CaldaNex.Hangar;
using CaldaNex.Interfaces;
using CaldaNex.Signals;
using CaldaNex.StateMachine.Character;
using CaldaNex.View.Battle;
using CaldaNex.View.Formation;
using MovementEffects;
using Opencoding.Console;
using UnityEngine;
using Zenject;
using Random = UnityEngine.Random;

namespace CaldaNex.Data.Battle.Character
{
	[Serializable, RequireComponent(typeof(GuardAnimationController))]
	public class GuardObject : MonoBehaviour, ICharacterState, IPoolable<GuardObject.Setup>
	{
        /// <summary>
        /// Set only by Factory.Create, to the item id used to look up the prefab.
        /// </summary>
        public int GuardId { get; private set; }
        public float   Health;
		public float   MaxHealth;
		/// <summary>
		/// Kept within 0 to MaxFusion by UpdateStats; DisposeGuard sets all four stats to -1.
		/// </summary>
		public float   Fusion;
		public float   MaxFusion;
		public TakingTeam?   Team { get; set; }
		public int     LocationInt { get; set; }

		private StatePatternCharacter    _characterStateMachine;
		private IBattleResourceHandler   _battleResourceHandler;
		private IBattlePlaybackController _battlePlaybackController;
		private ICoroutineController      _coroutineHelper;
		private IAssetController          _assetController;
		private SignalBus                 _signalBus;
		/// <summary>
		/// The last action whose stats Defend applied, so repeated Defend calls with the same
		/// action object replay the reaction but change the stats only once.
		/// </summary>
		private Action previousAction;
		public  GameObject gameObjectToTarget;
		public  GameObject particleSpawnPosition;

		protected List<IBattleEffect> _shots;

		/// <summary>
		/// The effect in a pair may be the same object as an earlier pair's effect when
		/// AddBattleState merges a repeated state.
		/// </summary>
		public List<KeyValuePair<BattleState, IBattleEffect>> _battleStates;

		[Header("Shot Info")]
		public int           standardShotID;
		public List<int>     specialShotIDs;

		public UnitStatusCard CurrentIndicator;

		private GuardAnimationController _guardAnimationController;

		/// <summary>
		/// Looked up once and then cached; RequireComponent makes sure the component exists on this
		/// object.
		/// </summary>
		public GuardAnimationController GuardAnimationController
		{
			get
			{
				if (_guardAnimationController == null)
				{
					_guardAnimationController = GetComponent<GuardAnimationController>();
				}

				return _guardAnimationController;
			}
		}

		/// <summary>
		/// Restores MaxFusion to 300 and creates fresh lists and a new state machine each time it
		/// runs.
		/// </summary>
		[Inject]
		public void Construct(IBattleResourceHandler battleResourceHandler, IBattlePlaybackController battlePlaybackController, ICoroutineController coroutineController, IAssetController assetController, SignalBus signalBus)
		{
			_battleResourceHandler = battleResourceHandler;
			_battlePlaybackController = battlePlaybackController;
			_coroutineHelper = coroutineController;
			_assetController = assetController;
			_signalBus = signalBus;
			MaxFusion = 300f;
			_shots = new List<IBattleEffect>();
			_battleStates = new List<KeyValuePair<BattleState, IBattleEffect>>();
			_characterStateMachine = new StatePatternCharacter();
		}

		/// <summary>
		/// Narrows the doubles to float. A MaxFusion left at -1 by DisposeGuard is reset to 300,
		/// while MaxHealth is left as it is.
		/// </summary>
		public void InitializeStats(double health, double fusion)
		{
			Health        = (float) health;
			Fusion        = (float) fusion;
			if (MaxFusion < 0f)
				MaxFusion = 300f;

			_signalBus.Fire(new GuardFusionChangedSignal(this, Fusion));
			ShowIndicator();
		}

		/// <summary>
		/// MEC coroutine, started through the coroutine controller, that waits t seconds and then
		/// returns the guard to idle.
		/// </summary>
		private IEnumerator<float> TriggerNextActionWait(float t)
		{
			yield return Timing.WaitForSeconds(t);

			TriggerNextAction();
		}
		
		#region State Machine commands
		public void Move(int aPosition)
		{
			ToMovingState();
		}

		/// <summary>
		/// Moves the battle target to half the mean of the targets' x and z, keeping its own y. For
		/// example, targets at x 2 and 6 give a mean of 4, so x becomes 2. An empty list gives a
		/// mean of zero.
		/// </summary>
		public void Attack(List<GuardObject> aTargets)
		{
			var battleField = GetComponentInParent<BattleField>();

			if (battleField && battleField.battleTarget)
			{
				var positions = aTargets.Select(x => x.transform.position);

				Vector3 meanPosition = GetMeanVector(positions.ToArray());

				meanPosition = meanPosition / 2;

				battleField.battleTarget.position = new Vector3(meanPosition.x, battleField.battleTarget.position.y, meanPosition.z);
			}

			ToAttackingState();
		}

		/// <summary>
		/// Death plays only when both triggerDeath and lastHit are set. The damage animation goes
		/// back to idle by itself only when neither aTriggerNextAction nor triggerDeath is set, so
		/// otherwise the last hit decides what happens next.
		/// </summary>
		public void Defend(Action action, int burstSize, bool isCluster, bool lastHit = false, bool aTriggerNextAction = false, bool triggerDeath = false)
		{
			var previousHealthEffect = 0f;

			if (action != null && action.Data != null &&
			    action.Data.StatsStructureDelta != null && action.Data.StatsStructureDelta.Health.HasValue)
			{
				previousHealthEffect = (float)action.Data.StatsStructureDelta.Health;
			}

			if (triggerDeath && lastHit)
			{
				ToDeadState();
			}
			else
			{
				ToTakingDamageState(!aTriggerNextAction && !triggerDeath);
			}

			if (action != previousAction)
			{
				// Adding the pending delta to the health before UpdateStats gives the health
				// afterwards. When that is negative, the overkill is taken off the reported
				// effect: health 30 and delta -50 give -20, so the signal reports -30 instead of
				// -50.
				float residualLife = Health + previousHealthEffect;

				UpdateStats(action);

				if (residualLife < 0)
				{
					residualLife = -residualLife;
					previousHealthEffect += residualLife;
				}

				_signalBus.Fire(
					new BattleInterfaceData(null,
						_battlePlaybackController.PlayerCurrentHealth,
						_battlePlaybackController.OpponentCurrentHealth,
						previousHealthEffect, Team,
						_battlePlaybackController.PlayerMaxHealth,
						_battlePlaybackController.OpponentMaxHealth, this));

				previousAction = action;
			}

			
			// Only the final hit of a burst moves the guard on, after the stats and signal have
			// been handled.
			if (aTriggerNextAction && lastHit)
			{
				TriggerNextAction();
			}
		}

		/// <summary>
		/// Dodging has no animation of its own and goes back to idle after 0.25 s; the signal fires
		/// right away.
		/// </summary>
		public void Dodge()
		{
			ToDodgingState();
			_signalBus.Fire(new GuardDodgedSignal(this));
		}

		public void Die()
		{
			ToDeadState();
		} 
		#endregion

		/// <summary>
		/// True only when both guards' parent slots are in the same list, friendly or enemy. A
		/// guard whose parent is in neither list is never friendly.
		/// </summary>
		public bool IsGuardFriendly(GuardObject aGuard)
		{
			var battleField = GetComponentInParent<BattleField>();

			if (battleField.friendlySlots.Contains((transform.parent).gameObject))
			{
				return battleField.friendlySlots.Contains(aGuard.gameObject.transform.parent.gameObject);
			}
			else
			{
				return battleField.enemySlots.Contains((transform.parent).gameObject) &&
				       battleField.enemySlots.Contains(aGuard.gameObject.transform.parent.gameObject);
			}
		}

		public void TriggerNextAction()
		{
			ToIdleState();
		}
		
		public void ToIdleState()
		{
			_characterStateMachine.CurrentState.ToIdleState();
			GuardAnimationController.PlayAnimation_Idle();
		}

		/// <summary>
		/// The state machine switches first; charge-up, attack and recover then play in turn
		/// through callbacks, ending in idle.
		/// </summary>
		public void ToAttackingState()
		{
			_characterStateMachine.CurrentState.ToAttackingState();
			GuardAnimationController.PlayAnimation_ChargeUpAttack(() =>
			{
				GuardAnimationController.PlayAnimation_AttackAttack(()=> { GuardAnimationController.PlayAnimation_RecoverAttack(ToIdleState); });
			});
		}

		public void ToSpecialAttackState(int aSpecialID)
		{
			_characterStateMachine.CurrentState.ToSpecialAttackState(aSpecialID);
			
			GuardAnimationController.PlayAnimation_ChargeUpSpecial(() =>
			{
				GuardAnimationController.PlayAnimation_AttackSpecial(() =>
				{
					GuardAnimationController.PlayAnimation_RecoverSpecial(ToIdleState);
				});
			});
		}

		/// <summary>
		/// The same flag goes to the state machine and decides whether the end of the damage
		/// animation returns to idle.
		/// </summary>
		public void ToTakingDamageState(bool triggerNextAction = true)
		{
			_characterStateMachine.CurrentState.ToTakingDamageState(triggerNextAction);
			if (triggerNextAction)
			{
				GuardAnimationController.PlayAnimation_TakeDamage(()=>ToIdleState());
			}
			else
			{
				GuardAnimationController.PlayAnimation_TakeDamage();
			}
		}

		/// <summary>
		/// Charging plays no animation and goes back to idle after 0.25 s.
		/// </summary>
		public void ToChargingState()
		{
			_characterStateMachine.CurrentState.ToChargingState();

			_coroutineHelper.RunCoroutine(TriggerNextActionWait(0.25f));
		}

		public void ToDodgingState()
		{
			_characterStateMachine.CurrentState.ToDodgingState();
			_coroutineHelper.RunCoroutine(TriggerNextActionWait(0.25f));
		}

		public void ToMovingState()
		{
			_characterStateMachine.CurrentState.ToMovingState();
			GuardAnimationController.PlayAnimation_Move(ToIdleState);
		}

		/// <summary>
		/// The fade to zero alpha and the return to the pool wait for the destroyed animation, but
		/// status effects are removed and the destroyed signal fires straight away. The list is
		/// copied because RemoveBattleState removes entries from it.
		/// </summary>
		public void ToDeadState()
		{
			_characterStateMachine.CurrentState.ToDeadState();

			GuardAnimationController.PlayAnimation_Destroyed(() => LeanTween.alpha(gameObject, 0f, 1f * Time.timeScale)
				.setOnComplete(() =>
			{
				_battleResourceHandler.Dispose(this);
			}));
			
			
			foreach (var effect in _battleStates.ToList())
			{
				RemoveBattleState(effect);
			}

			_signalBus.Fire(new GuardDestroyedSignal(this));
		}
		
		/// <summary>
		/// Runs the caller's callback before going back to idle.
		/// </summary>
		public void ShotCallback(GuardObject aTarget, System.Action aStateCallback)
		{
			aStateCallback.Invoke();
			ToIdleState();
		}
		
		public IEnumerator OnGuardHit(bool aTriggerNextAction)
		{
			yield return null;
		}

		/// <summary>
		/// Stops the effect, returns it to the resource handler and removes it from the shot list.
		/// </summary>
		public void DisposeShot(IBattleEffect aEffect)
		{
			aEffect.Stop();
			_battleResourceHandler.Dispose(aEffect);
			_shots.Remove(aEffect);
		}



		/// <summary>
		/// Component-wise mean; an empty array gives Vector3.zero, which avoids a division by zero.
		/// </summary>
		private Vector3 GetMeanVector(Vector3 [] positions)
		{
			if (positions.Length == 0)
				return Vector3.zero;
			float x = 0f;
			float y = 0f;
			float z = 0f;

			foreach (Vector3 pos in positions)
			{
				x += pos.x;
				y += pos.y;
				z += pos.z;
			}

			return new Vector3(x / positions.Length, y / positions.Length, z / positions.Length);
		}

		/// <summary>
		/// Sets the stats to -1 so InitializeStats restores MaxFusion later. Both lists are copied
		/// before the loops because DisposeBattleState removes entries, and then they are cleared.
		/// </summary>
		public void DisposeGuard()
		{
			Fusion    = -1f;
			MaxFusion = -1f;
			Health    = -1f;
			MaxHealth = -1f;

			foreach (var effect in _shots.ToList())
				_battleResourceHandler.Dispose(effect);

			foreach (var stateEffect in _battleStates.ToList())
				DisposeBattleState(stateEffect);

			GuardAnimationController.Stop();
			_shots.Clear();
			_battleStates.Clear();
		}

		#region EXTERNAL

		/// <summary>
		/// Null-conditional calls let a guard with no indicator skip this. False is passed here
		/// where UpdateStats passes true.
		/// </summary>
		public void ShowIndicator()
		{
			CurrentIndicator?.SetTarget(transform);
			CurrentIndicator?.SetHealth(Health, 0f, false, MaxHealth, 0f);
			CurrentIndicator?.SetFusion(Fusion, false);
			CurrentIndicator?.gameObject.SetActive(true);
		}

		/// <summary>
		/// Needs action and action.Data to be non-null. The health delta is added to this guard
		/// without a clamp, but the team total is kept within 0 to the team maximum, and TeamIndex
		/// 0 picks the player side. Fusion is clamped: 280 plus 50 with MaxFusion 300 gives 300.
		/// </summary>
		public void UpdateStats(Action action)
		{
			CurrentIndicator?.SetTarget(transform);

			var actionDataStatsStructureDelta = action.Data.StatsStructureDelta;
			if (actionDataStatsStructureDelta != null)
			{
				if (actionDataStatsStructureDelta.Health.HasValue)
				{
					var targetEffect = (float)actionDataStatsStructureDelta.Health;
					Health += targetEffect;

					CurrentIndicator?.SetHealth(Health, 0f, true, MaxHealth, 0f);

					if (action.TeamIndex == 0)
					{
						_battlePlaybackController.PlayerCurrentHealth =
							Mathf.Clamp(_battlePlaybackController.PlayerCurrentHealth + targetEffect, 0f,
								_battlePlaybackController.PlayerMaxHealth);
					}
					else
					{
						_battlePlaybackController.OpponentCurrentHealth =
							Mathf.Clamp(_battlePlaybackController.OpponentCurrentHealth + targetEffect, 0f,
								_battlePlaybackController.OpponentMaxHealth);
					}
				}
			}

			var stats = action.Data.StatsStructureDelta;
			if (stats != null)
			{
				if(stats.Fusion.HasValue)
				{
					Fusion = Mathf.Clamp((float)stats.Fusion.Value + Fusion, 0f, MaxFusion);
					_signalBus.Fire(new GuardFusionChangedSignal(this, Fusion));
					CurrentIndicator?.SetFusion(Fusion, true);
				}
			}

			CurrentIndicator?.gameObject.SetActive(true);
		}

		/// <summary>
		/// Needs aState.States to hold at least one id when no matching entry exists. An entry
		/// counts as matching when its team and unit indices are the same. A new pair is always
		/// appended, even when states are merged.
		/// </summary>
		public void AddBattleState(BattleState aState)
		{
			var spawnEffect = true;
			IBattleEffect effect = null;
			int targetState = -1;

			// Find returns a default pair with a null Key when nothing matches, which the null
			// check below depends on.
			var existingBattleState = _battleStates.Find(x => x.Key.TeamIndex == aState.TeamIndex && x.Key.UnitIndex == aState.UnitIndex).Key;

			if (existingBattleState != null)
			{
				// New ids are appended to the stored entry's own States list, and the last new id
				// becomes the effect to spawn. Any id already present turns off spawning and
				// reuses that entry's effect instead.
				foreach (var state in aState.States)
				{
					if (!existingBattleState.States.Contains(state))
					{
						existingBattleState.States.Add(state);
						targetState = state;
					}
					else
					{
						spawnEffect = false;
						effect = _battleStates.Find(x => x.Key.TeamIndex == aState.TeamIndex && x.Key.UnitIndex == aState.UnitIndex && x.Key.States.Contains(state)).Value;
					}
				}
			}
			else
			{
				targetState = aState.States[0];
			}

			if (spawnEffect)
			{
				// The pooled effect for the chosen state id is played and then attached at the
				// guard's local origin.
				effect             = _battleResourceHandler.GetOther(targetState);
				effect.Id          = targetState;
				effect.gameObject.SetActive(true);
				
				effect.Play();
				
				effect.gameObject.transform.SetParent(transform);
				effect.gameObject.transform.localPosition = Vector3.zero;
			}

			_battleStates.Add(new KeyValuePair<BattleState, IBattleEffect>(aState, effect));
		}

		/// <summary>
		/// Stops the effect, returns it to the pool and removes the pair; DisposeBattleState below
		/// does the same steps.
		/// </summary>
		public void RemoveBattleState(KeyValuePair<BattleState, IBattleEffect> aState)
		{
			aState.Value.Stop();
			_battleResourceHandler.Dispose(aState.Value);
			_battleStates.Remove(aState);
		}

		public void DisposeBattleState(KeyValuePair<BattleState, IBattleEffect> aState)
		{
			aState.Value.Stop();
			_battleResourceHandler.Dispose(aState.Value);
			_battleStates.Remove(aState);
		}
		#endregion

		#region POOLABLE
		/// <summary>
		/// Cancels pending tweens such as the death fade and restores full alpha. Setting passed to
		/// the full 0.1 s duration makes the tween finish on its next update.
		/// </summary>
		private void SetVisible()
        {
	        LeanTween.cancel(gameObject);
	        LeanTween.alpha(gameObject, 1.0f, 0.1f).passed = 0.1f;
        } 

        /// <summary>
        /// Removes the handler components OnSpawned may have added, detaches the transform and
        /// resets it, disposes the animation controller and deactivates the object.
        /// </summary>
        private void Cleanup()
        {
            var interactionHandler = gameObject.GetComponent<GuardInteractionHandler>();

            if (interactionHandler != null)
            {
                Destroy(interactionHandler);
            }

            var clickHanlder = gameObject.GetComponent<GuardClickHandler>();

            if (clickHanlder != null)
            {
	            Destroy(clickHanlder);
            }

            transform.SetParent(null);
            transform.localPosition    = Vector3.zero;
            transform.localEulerAngles = Vector3.zero;
            transform.localScale       = Vector3.one;
            
            GuardAnimationController.Dispose();
            
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Visibility is reset before cleanup so a guard despawned partway through its death fade
        /// comes back at full alpha.
        /// </summary>
        public void OnDespawned()
        {
            SetVisible();
            Cleanup();
        }

        /// <summary>
        /// Formation adds an interaction handler and turns the guard 180 degrees about y, and
        /// Equipment adds a click handler. Every known setup ends in SetVisible; a value outside
        /// the enum throws.
        /// </summary>
        public void OnSpawned(Setup setup)
        {
            switch (setup)
            {
                case Setup.Formation:
	                gameObject.AddComponent<GuardInteractionHandler>();
	                gameObject.transform.rotation = Quaternion.Euler(new Vector3(0f, -180f, 0f));
	                goto case Setup.None;
                
                case Setup.Equipment:
	                gameObject.AddComponent<GuardClickHandler>();
	                goto case Setup.None;
                
                case Setup.None:
                case Setup.Inspection:
                case Setup.Battle:
                case Setup.Lounge:
                    SetVisible();
                    return;
                

                default:
                    throw new ArgumentOutOfRangeException(nameof(setup), setup, null);
            }
        }
        #endregion
        /// <summary>
        /// Hands the container, settings and guard Factory straight to the base pool.
        /// </summary>
        public class MultiGuardPrefabPool : MultiPrefabPool<int, Setup, GuardObject>
        {
	        [Inject]
	        public MultiGuardPrefabPool(DiContainer container, MemoryPoolSettings settings, Factory factory) : base(container, settings, factory)
	        {

	        }
        }

        public class Factory : PlaceholderFactory<int, GuardObject>
        {
	        private readonly DiContainer            _container;
	        private readonly IAssetController       _assetController;

	        [Inject]
	        public Factory(DiContainer container, IAssetController assetController)
	        {
		        _container = container;
		        _assetController = assetController;
	        }

	        /// <summary>
	        /// Injects dependencies into the object returned for the item id, which runs Construct,
	        /// and returns its GuardObject with GuardId set; nothing is instantiated here. Returns
	        /// null when the object or the component is missing.
	        /// </summary>
	        public override GuardObject Create(int itemId)
	        {
		        var prefab = _assetController.GetGameObjectByItemId(itemId);
				
		        if (prefab == null) return null;
		        
		        _container.InjectGameObject(prefab);
		        var newGuard = prefab.GetComponent<GuardObject>();
		        if (newGuard == null) return null;
		        newGuard.GuardId = itemId;
		        return newGuard;
	        }
        }

		/// <summary>
		/// Context in which a guard is spawned; OnSpawned handles each value.
		/// </summary>
		public enum Setup
		{
			None,
			Inspection,
			Formation,
			Battle,
			Equipment,
			Lounge,
        }
	}
}
