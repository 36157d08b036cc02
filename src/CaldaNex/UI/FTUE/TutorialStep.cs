/*
 * Runs a tree of tutorial steps in order. A root step begins on injection. Each step begins its
 * children one at a time, passing MoveNextStep as their completion callback, and completes itself
 * after the last child completes.
 */
using CaldaNex.Control;
using CaldaNex.Interfaces;
using UnityEngine;
using Zenject;

namespace CaldaNex.UI.FTUE
{
	public class TutorialStep : MonoBehaviour
	{
		[SerializeField] private TutorialStep[]        _steps;
		[SerializeField] private ETutorialState        _state;
		[SerializeField] private bool                  _isFinalStep;
		[SerializeField] private bool _isRoot;
		
		private IFTUEController _ftue;
		
		private System.Action _onComplete;
		private bool _isCompleted;
		private int currentStep = -1;
		
		public ETutorialState State
		{
			get { return _state; }
		}
		
		[Inject]
		public virtual void Construct(IFTUEController ftue)
		{
			_ftue = ftue;

			if (_isRoot)
			{
				Begin(null);
			}
		}

		/// <summary>
		/// Ignored when the step has already started or finished, or does not match the current
		/// tutorial state. An ignored child never calls back, so its parent stays on it.
		/// </summary>
		public void Begin(System.Action onComplete)
		{
			if (currentStep >= 0)
			{
				return;
			}

			if (_isCompleted)
			{
				return;
			}

			if (_state != _ftue.TutorialState)
			{
				return;
			}
			
			currentStep = -1;
			_isCompleted = false;
			_onComplete = onComplete;
			OnBegin();
			MoveNextStep();
		}
		
		void MoveNextStep()
		{
			if (_isCompleted)
			{
				return;
			}

			if (_steps == null)
			{
				return;
			}
			
			++currentStep;
			// With two children, successive calls set currentStep to 0 and then 1, and the third
			// call reaches 2 and completes. An empty array completes at once.
			if (_steps.Length > currentStep)
			{
				_steps[currentStep].Begin(MoveNextStep);
				return;
			}

			Complete();
		}

		protected virtual void OnBegin() { }

		protected void Complete()
		{
			_isCompleted = true;
			_onComplete?.Invoke();
		}
	}
}
