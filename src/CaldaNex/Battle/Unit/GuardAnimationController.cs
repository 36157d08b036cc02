/*
 * Drives a guard's Animator through named triggers and can run a callback once the state that is
 * current at call time has had time to finish. Every PlayAnimation_ method follows one pattern. It
 * clears the disposed flag and cancels the pending wait if the Animator is already in the
 * requested state. It fires the trigger only when not already in that state. Given a callback, it
 * then starts a wait as long as layer 0's current state. Waits count unscaled time and are
 * abandoned by Dispose, which also calls Stop.
 */
using System;
using System.Collections;
using UnityEngine;

namespace CaldaNex.Battle.Unit
{
	public class GuardAnimationController : MonoBehaviour, IGuardAnimationController
	{
		#region Variable - Key - IGuardAnimationController
		/// <summary>
		/// Read-only views of the serialized keys, exposed through IGuardAnimationController.
		/// </summary>
		public string IdleTriggerKey => _idleTriggerKey;
		public string MoveTriggerKey => _moveTriggerKey;
		public string ChargeUpAttackTriggerKey => _chargeUpAttackTriggerKey;
		public string AttackAttackTriggerKey => _attackAttackTriggerKey;
		public string RecoverAttackTriggerKey => _recoverAttackTriggerKey;
		public string ChargeUpTriggerKey => _chargeUpSpecialTriggerKey;
		public string AttackSpecialTriggerKey => _attackSpecialTriggerKey;
		public string RecoverSpecialTriggerKey => _recoverSpecialTriggerKey;
		public string TakeDamageTriggerKey => _takeDamageTriggerKey;
		public string DestroyedTriggerKey => _destroyedTriggerKey;
		public string RotateLeftTriggerKey => _rotateLeftTriggerKey;
		public string RotateRightTriggerKey => _rotateRightTriggerKey;
		public string DodgeTriggerKey => _dodgeTriggerKey;
		#endregion

		#region Variable- Serialize
		[SerializeField] private Animator _animator;

		/// <summary>
		/// Each key serves both as an Animator trigger name and as the state name checked by
		/// IsName, so the controller's triggers and states must share these names.
		/// </summary>
		[SerializeField] private string _idleTriggerKey = "idle";
		[SerializeField] private string _moveTriggerKey = "move";
		[SerializeField] private string _chargeUpAttackTriggerKey = "chargeupAttack";
		[SerializeField] private string _attackAttackTriggerKey = "attackAttack";
		[SerializeField] private string _recoverAttackTriggerKey = "recoverAttack";

		[SerializeField] private string _chargeUpSpecialTriggerKey = "chargeupSpecial";
		[SerializeField] private string _attackSpecialTriggerKey = "attackSpecial";
		[SerializeField] private string _recoverSpecialTriggerKey = "recoverSpecial";

		[SerializeField] private string _takeDamageTriggerKey = "takedamage";
		[SerializeField] private string _destroyedTriggerKey = "destroyed";

		[SerializeField] private string _rotateLeftTriggerKey = "rotateleft";
		[SerializeField] private string _rotateRightTriggerKey = "rotateright";
		[SerializeField] private string _dodgeTriggerKey = "dodge";

		#endregion

		#region Variable - Private
		/// <summary>
		/// Holds only the most recently started wait; earlier waits are not tracked here.
		/// </summary>
		private Coroutine _waitCoroutine;
		/// <summary>
		/// Set by Dispose and cleared by every PlayAnimation_ call; a running wait checks it each
		/// frame and skips its callback while it is true.
		/// </summary>
		private bool _isDisposed = false;
		#endregion

		/// <summary>
		/// Cancels only the tracked wait, whose callback then never runs.
		/// </summary>
		public void Stop()
		{
			_animator.StopPlayback();

			if (_waitCoroutine != null)
			{
				StopCoroutine(_waitCoroutine);
			}
		}
		public void Dispose()
		{
			_isDisposed = true;
			Stop();
		}

		/// <summary>
		/// Only layer 0 is checked, so states on other layers never match.
		/// </summary>
		public bool CheckCurrentAnimatorState(string triggerKey)
		{
			return _animator.GetCurrentAnimatorStateInfo(0).IsName(triggerKey);
		}

		#region IGuardAnimationController - Play
		/// <summary>
		/// Re-requesting the state already playing does not retrigger it, so the clip is not
		/// restarted, but the earlier wait is cancelled and only the new callback fires.
		/// </summary>
		public void PlayAnimation_Idle(Action callback = null) { _isDisposed = false; CheckCurrentAnimatorStateAndCancelDelay(_idleTriggerKey); if (!CheckCurrentAnimatorState(_idleTriggerKey)) { _animator.SetTrigger(Animator.StringToHash(_idleTriggerKey)); } if (callback != null) { Wait(_animator.GetCurrentAnimatorStateInfo(0).length, callback); } }
		public void PlayAnimation_Move(Action callback = null) { _isDisposed = false; CheckCurrentAnimatorStateAndCancelDelay(_moveTriggerKey); if (!CheckCurrentAnimatorState(_moveTriggerKey)) { _animator.SetTrigger(Animator.StringToHash(_moveTriggerKey)); } if (callback != null) { Wait(_animator.GetCurrentAnimatorStateInfo(0).length, callback); } }

		/// <summary>
		/// Example: if the current state lasts 1.2 s, the callback runs on the first frame where
		/// summed unscaled frame times reach 1.2 s, about 72 frames at 60 fps.
		/// </summary>
		public void PlayAnimation_ChargeUpAttack(Action callback = null) { _isDisposed = false; CheckCurrentAnimatorStateAndCancelDelay(_chargeUpAttackTriggerKey); if (!CheckCurrentAnimatorState(_chargeUpAttackTriggerKey)) { _animator.SetTrigger(Animator.StringToHash(_chargeUpAttackTriggerKey)); } if (callback != null) { Wait(_animator.GetCurrentAnimatorStateInfo(0).length, callback); } }
		public void PlayAnimation_AttackAttack(Action callback = null) { _isDisposed = false; CheckCurrentAnimatorStateAndCancelDelay(_attackAttackTriggerKey); if (!CheckCurrentAnimatorState(_attackAttackTriggerKey)) { _animator.SetTrigger(Animator.StringToHash(_attackAttackTriggerKey)); } if (callback != null) { Wait(_animator.GetCurrentAnimatorStateInfo(0).length, callback); } }
		public void PlayAnimation_RecoverAttack(Action callback = null) { _isDisposed = false; CheckCurrentAnimatorStateAndCancelDelay(_recoverAttackTriggerKey); if (!CheckCurrentAnimatorState(_recoverAttackTriggerKey)) { _animator.SetTrigger(Animator.StringToHash(_recoverAttackTriggerKey)); } if (callback != null) { Wait(_animator.GetCurrentAnimatorStateInfo(0).length, callback); } }

		public void PlayAnimation_ChargeUpSpecial(Action callback = null) { _isDisposed = false; CheckCurrentAnimatorStateAndCancelDelay(_chargeUpSpecialTriggerKey); if (!CheckCurrentAnimatorState(_chargeUpSpecialTriggerKey)) { _animator.SetTrigger(Animator.StringToHash(_chargeUpSpecialTriggerKey)); } if (callback != null) { Wait(_animator.GetCurrentAnimatorStateInfo(0).length, callback); } }
		public void PlayAnimation_AttackSpecial(Action callback = null) { _isDisposed = false; CheckCurrentAnimatorStateAndCancelDelay(_attackSpecialTriggerKey); if (!CheckCurrentAnimatorState(_attackSpecialTriggerKey)) { _animator.SetTrigger(Animator.StringToHash(_attackSpecialTriggerKey)); } if (callback != null) { Wait(_animator.GetCurrentAnimatorStateInfo(0).length, callback); } }
		public void PlayAnimation_RecoverSpecial(Action callback = null) { _isDisposed = false; CheckCurrentAnimatorStateAndCancelDelay(_recoverSpecialTriggerKey); if (!CheckCurrentAnimatorState(_recoverSpecialTriggerKey)) { _animator.SetTrigger(Animator.StringToHash(_recoverSpecialTriggerKey)); } if (callback != null) { Wait(_animator.GetCurrentAnimatorStateInfo(0).length, callback); } }

		/// <summary>
		/// The wait length is read right after SetTrigger, from whichever state layer 0 reports as
		/// current at that moment.
		/// </summary>
		public void PlayAnimation_TakeDamage(Action callback = null) { _isDisposed = false; CheckCurrentAnimatorStateAndCancelDelay(_takeDamageTriggerKey); if (!CheckCurrentAnimatorState(_takeDamageTriggerKey)) { _animator.SetTrigger(Animator.StringToHash(_takeDamageTriggerKey)); } if (callback != null) { Wait(_animator.GetCurrentAnimatorStateInfo(0).length, callback); } }
		public void PlayAnimation_Destroyed(Action callback = null) { _isDisposed = false; CheckCurrentAnimatorStateAndCancelDelay(_destroyedTriggerKey); if (!CheckCurrentAnimatorState(_destroyedTriggerKey)) { _animator.SetTrigger(Animator.StringToHash(_destroyedTriggerKey)); } if (callback != null) { Wait(_animator.GetCurrentAnimatorStateInfo(0).length, callback); } }

		public void PlayAnimation_RotateLeft(Action callback = null) { _isDisposed = false; CheckCurrentAnimatorStateAndCancelDelay(_rotateLeftTriggerKey); if (!CheckCurrentAnimatorState(_rotateLeftTriggerKey)) { _animator.SetTrigger(Animator.StringToHash(_rotateLeftTriggerKey)); } if (callback != null) { Wait(_animator.GetCurrentAnimatorStateInfo(0).length, callback); } }
		public void PlayAnimation_RotateRight(Action callback = null) { _isDisposed = false; CheckCurrentAnimatorStateAndCancelDelay(_rotateRightTriggerKey); if (!CheckCurrentAnimatorState(_rotateRightTriggerKey)) { _animator.SetTrigger(Animator.StringToHash(_rotateRightTriggerKey)); } if (callback != null) { Wait(_animator.GetCurrentAnimatorStateInfo(0).length, callback); } }
		/// <summary>
		/// A wait begun by another PlayAnimation_ call is not cancelled unless the new key names
		/// the current state, so both callbacks may run.
		/// </summary>
		public void PlayAnimation_Dodge(Action callback = null) { _isDisposed = false; CheckCurrentAnimatorStateAndCancelDelay(_dodgeTriggerKey); if (!CheckCurrentAnimatorState(_dodgeTriggerKey)) { _animator.SetTrigger(Animator.StringToHash(_dodgeTriggerKey)); } if (callback != null) { Wait(_animator.GetCurrentAnimatorStateInfo(0).length, callback); } }
		#endregion

		#region Coroutine
		/// <summary>
		/// Cancels the pending wait only when the requested state is already current.
		/// </summary>
		private void CheckCurrentAnimatorStateAndCancelDelay(string triggerKey) { if (CheckCurrentAnimatorState(triggerKey)) { if (_waitCoroutine != null) StopCoroutine(_waitCoroutine); } }
		/// <summary>
		/// Overwrites the handle, so Stop can no longer reach a wait started before this one.
		/// </summary>
		private void Wait(float duration, Action callback) => _waitCoroutine = StartCoroutine(WaitCoroutine(duration, callback));
		private IEnumerator WaitCoroutine(float duration, Action callback)
		{
			// Unscaled time keeps waits running while Time.timeScale is zero.
			for (float time = 0f; time < duration; time += Time.unscaledDeltaTime)
			{
				if (_isDisposed)
					break;

				yield return null;
			}
			// If Dispose is called during the wait, the loop breaks and the callback is dropped.
			if (!_isDisposed)
				callback?.Invoke();
		}
		#endregion
	}
}
