/*
 * Drives Animator bool parameters from the tutorial state. On each enable, every listed bool is
 * set true when its entry's state matches the current tutorial state and false otherwise.
 * ChangeTrigger lets other code set one by name.
 */
using System;
using CaldaNex.Control;
using CaldaNex.Interfaces;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;
using Zenject;

namespace CaldaNex.UI.FTUE
{
	public class TutorialAnimationTriggerSelector : MonoBehaviour
	{
		[Serializable]
		public class StateSelector
		{
			[FormerlySerializedAs("triggerName")]
			public string boolName;
			public ETutorialState             state;
		}

		[SerializeField] private StateSelector[] _triggerActivators;
		[SerializeField] private Animator _animator;


		private IFTUEController _ftueController;

		[Inject]
		public void Construct(IFTUEController ftueController)
		{
			_ftueController = ftueController;
		}

		void OnEnable()
		{
			if (!_animator)
			{
				return;
			}

			foreach (StateSelector t in _triggerActivators)
			{
				_animator.SetBool(t.boolName, t.state == _ftueController.TutorialState);
			}
		}

		/// <summary>
		/// Only names listed in _triggerActivators are set, and every entry with that name is set;
		/// an unknown key does nothing.
		/// </summary>
		public void ChangeTrigger(string key, bool value)
		{
			foreach (StateSelector t in _triggerActivators)
			{
				if (t.boolName == key)
				{
					_animator.SetBool(t.boolName, value);
				}
			}
		}
	}
}
