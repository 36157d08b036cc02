/*
 * Shows one salary segment with a time label and a fill slider. For the requested state,
 * CustomFactory instantiates the owned, purchasable or locked prefab through the container and
 * parents it. SetTimer sets the slider from a clip's fill percentage. For an unfilled clip it also
 * starts the injected FusionTimer, whose updates then move the slider.
 */
using System;
using System.Collections.Generic;
using CaldaNex.Data.Salary;
using CaldaNex.Interfaces;
using JetBrains.Annotations;
using I2.Loc;
using MovementEffects;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex.View.Salary
{
	public class SalarySegment : MonoBehaviour
	{
		public class Factory : PlaceholderFactory<SegmentState, RectTransform, SalarySegment>
		{
		}

		public class CustomFactory : IFactory<SegmentState, RectTransform, SalarySegment>
		{
			private readonly DiContainer _container;
			private readonly SegmentPrefabsCollection _segmentPrefabsCollection;

			[Inject]
			public CustomFactory(DiContainer container, SegmentPrefabsCollection segmentPrefabsCollection)
			{
				_container = container;
				_segmentPrefabsCollection = segmentPrefabsCollection;
			}

			public SalarySegment Create(SegmentState param, RectTransform parent)
			{
				SalarySegment salarySegment;

				// Locked and any other state value use the locked prefab.
				switch (param)
				{
					case SegmentState.Owned :
						salarySegment = _container.InstantiatePrefabForComponent<SalarySegment>(_segmentPrefabsCollection.OwnedPrefab);
						break;
					case SegmentState.Purchasable :
						salarySegment = _container.InstantiatePrefabForComponent<SalarySegment>(_segmentPrefabsCollection.PurchasablePrefab);
						break;
					default :
						salarySegment = _container.InstantiatePrefabForComponent<SalarySegment>(_segmentPrefabsCollection.LockedPrefab);
						break;
				}

				// SetParent without a second argument keeps the world transform, and local scale
				// is reset to one afterwards.
				salarySegment.transform.SetParent(parent);
				salarySegment.transform.localScale = Vector3.one;

				return salarySegment;
			}
		}

		[Serializable]
		public class SegmentPrefabsCollection
		{
			public GameObject OwnedPrefab;
			public GameObject PurchasablePrefab;
			public GameObject LockedPrefab;
		}

		private ICoroutineController _coroutine;

		[SerializeField]
		private TextMeshProUGUI _timeLength;

		[SerializeField]
		private Slider _percentSlider;

		[SerializeField]
		private RectTransform _icon;

		private bool _updatingSlider;

		public enum SegmentState
		{
			Owned,
			Purchasable,
			Locked,
		}

		public string Time
		{
			set
			{
				if (_timeLength != null)
				{
					_timeLength.text = value;
				}
			}
		}

		private FusionTimer _timer;
		private Clip _clip;

		[Inject]
		public void Construct(ICoroutineController coroutine, FusionTimer timer)
		{
			_coroutine = coroutine;
			_timer = timer;
			_timer.OnTimerUpdated += TimerOnOnTimerUpdated;
		}

		private void TimerOnOnTimerUpdated(string value, int seconds, bool completed)
		{
			// Updates that arrive before any clip has been set are ignored.
			if (_clip == null)
			{
				return;
			}

			// Remaining seconds are turned into a fill ratio: timeToFill 60 at 25% filled gives 80
			// total seconds, so 60 seconds left gives 20 / 80 = 0.25.
			var totalSeconds = _clip.timeToFill / (1f - _clip.percentFilled / 100f);
			var currentSeconds = totalSeconds - seconds;
			_percentSlider.value = currentSeconds / totalSeconds;
		}

		public void SetTimer([CanBeNull] Clip clip)
		{
			if (_percentSlider == null)
			{
				return;
			}

			// A null clip empties the slider and leaves the previous clip in place.
			if (clip == null)
			{
				_percentSlider.value = 0f;

				return;
			}

			_clip = clip;
			_percentSlider.value = clip.percentFilled / 100f;

			// A full clip shows the icon and starts no timer; otherwise the icon is hidden and the
			// timer counts down timeToFill.
			if (Mathf.Approximately(clip.percentFilled, 100f))
			{
				_icon?.gameObject.SetActive(true);
			}
			else
			{
				_icon?.gameObject.SetActive(false);
				_timer?.SetTimer(clip.timeToFill);
			}
		}

		/// <summary>
		/// Frame-driven slider fill. Total time is rebuilt from secondsLeft and the current value:
		/// 30 seconds left at 0.25 gives 40 total and 10 elapsed. Timing.DeltaTime is then added
		/// each frame until the slider is full or _updatingSlider is cleared.
		/// </summary>
		private IEnumerator<float> UpdateSlider(float secondsLeft)
		{
			if (_percentSlider == null)
			{
				yield break;
			}

			if (_percentSlider.value <= 0)
			{
				yield break;
			}

			_updatingSlider = true;

			var totalSeconds = secondsLeft / (1f - _percentSlider.value);
			var currentSeconds = totalSeconds - secondsLeft;
			while (currentSeconds < totalSeconds)
			{
				if (_updatingSlider == false)
				{
					yield break;
				}

				currentSeconds += Timing.DeltaTime;
				_percentSlider.value = currentSeconds / totalSeconds;

				yield return 0;
			}

			_updatingSlider = false;
		}
	}
}
