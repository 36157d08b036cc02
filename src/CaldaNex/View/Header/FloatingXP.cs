/*
 * Animates a floating XP icon, which Zenject's factory creates with a destination RectTransform.
 * The icon stays hidden for a random delay. It then drifts to a random point, flies to the
 * destination's world position plus _offset and finally scales up to 1.5. Each phase length is
 * drawn between its min and max fields. Update destroys the object once the sum of the four random
 * durations has passed in unscaled time.
 */
using System;
using UnityEngine;
using Zenject;
using Random = UnityEngine.Random;

namespace CaldaNex.View.Header
{
	public class FloatingXP : MonoBehaviour
	{
		/// <summary>
		/// The RectTransform given to this factory's Create is the one that Create receives as the
		/// fly destination.
		/// </summary>
		public class Factory : PlaceholderFactory<RectTransform, FloatingXP>
		{
		}

		[SerializeField] private float _randomMinAppearDelay = 0.1f;
		[SerializeField] private float _randomMaxAppearDelay = 1.0f;
		[SerializeField] private float _randomMinSpreadDuration = 0.2f;
		[SerializeField] private float _randomMaxSpreadDuration = 1.0f;
		[SerializeField] private float _randomMaxDistance;
		[SerializeField] private float _randomMinFlyDuration = 0.5f;
		[SerializeField] private float _randomMaxFlyDuration = 1.0f;
		[SerializeField] private float _randomMinScaleDuration = 0.25f;
		[SerializeField] private float _randomMaxScaleDuration = 0.5f;
		[SerializeField] private Vector3 _offset;

		private RectTransform _rectTransform;

		[Inject]
		private void Create(RectTransform destinationRectTransform)
		{
			_rectTransform = GetComponent<RectTransform>();

			var appearDelay = Random.Range(_randomMinAppearDelay, _randomMaxAppearDelay);
			var spreadDuration = Random.Range(_randomMinSpreadDuration, _randomMaxSpreadDuration);
			var flyDuration = Random.Range(_randomMinFlyDuration, _randomMaxFlyDuration);
			var scaleDuration = Random.Range(_randomMinScaleDuration, _randomMaxScaleDuration);

			// For example, delays of 0.3, 0.4, 0.8 and 0.3 give a 1.8 second lifetime, which is
			// about when the scale tween ends.
			lifeTime = appearDelay + spreadDuration + flyDuration + scaleDuration;

			var image = GetComponent<UnityEngine.UI.Image>();
			// The image stays disabled until the appear delay elapses, so the icon is invisible at
			// its spawn point.
			image.enabled = false;
			LeanTween.delayedCall(appearDelay, () =>
			{
				GetComponent<UnityEngine.UI.Image>().enabled = true;

				var currentPosition = _rectTransform.anchoredPosition;
				// The point is measured from anchored zero within plus or minus _randomMaxDistance
				// on each axis, not from the current position.
				var randomPoint = new Vector2(Random.Range(-_randomMaxDistance, _randomMaxDistance), Random.Range(-_randomMaxDistance, _randomMaxDistance));
				LeanTween
					.value(gameObject, value =>
					{
						_rectTransform.anchoredPosition = value;
					}, currentPosition, randomPoint, spreadDuration)
					.setEase(LeanTweenType.easeOutQuad)
					.setOnComplete(() =>
					{
						// The world position at the start of the fly phase is captured once so the
						// Lerp has a fixed start, while the destination is read every frame, so a
						// moving target is followed.
						var startingPoint = _rectTransform.position;
						LeanTween
							.value(gameObject, value =>
							{
								// Unity's null check also catches a destroyed destination; in that
								// case the icon stops where it is until Update destroys it.
								if (destinationRectTransform != null)
								{
									_rectTransform.position = Vector3.Lerp(startingPoint, destinationRectTransform.position + _offset, value);
								}
							}, 0.0f, 1.0f, flyDuration)
							.setEase(LeanTweenType.easeInOutCubic)
							.setOnComplete(() =>
							{
								LeanTween.scale(_rectTransform, Vector2.one * 1.5f, scaleDuration);
							});
					});
			});
		}

		private float lifeTime = 0;
		private float timePassed;

		private void Update()
		{
			// lifeTime stays zero until Create runs, so no timer counts before injection.
			if (!Mathf.Approximately(lifeTime, 0))
			{
				timePassed += Time.unscaledDeltaTime;
				if (timePassed > lifeTime)
				{
					Destroy(gameObject);
				}
			}
		}
	}
}
