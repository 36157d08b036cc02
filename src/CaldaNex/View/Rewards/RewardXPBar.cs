/*
 * Animates an XP bar after a reward. Initialize stores the old and new XP and level thresholds,
 * shows the added XP, puts the bar at the old ratio and sets the labels to the new values.
 * StartAnimationSequence then fades out the added-XP label. Once that tween completes, it fills
 * the bar while counting the XP label up and fading in the values. All tweens run on this
 * GameObject, so Dispose cancels them together.
 */
using I2.Loc;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace CaldaNex.View.Rewards
{
	public class RewardXPBar : MonoBehaviour
	{
		#region InspectorVariables

		[TabGroup("Progress Bar")]
		[SerializeField]
		private Slider _progressBarSlider;

		[TabGroup("Added XP")]
		[SerializeField]
		private TextMeshProUGUI _addedXpLabel;

		[TabGroup("Added XP")]
		[SerializeField]
		private CanvasGroup _addedXpLabelCanvasGroup;

		[TabGroup("Current XP and Next Level XP")]
		[SerializeField]
		private TextMeshProUGUI _currentXPLabel;

		[TabGroup("Current XP and Next Level XP")]
		[SerializeField]
		private TextMeshProUGUI _nextLevelXPLabel;

		[TabGroup("Current XP and Next Level XP")]
		[SerializeField]
		private CanvasGroup _xpValuesCanvasGroup;

		[TabGroup("Tween")]
		[SerializeField]
		private float _addedValueFadeOutTweenDuration;

		[TabGroup("Tween")]
		[SerializeField]
		private float _xpValuesFadeOutTweenDuration;

		[TabGroup("Tween")]
		[SerializeField]
		private float _progressBarFillTweenDuration;

		#endregion InspectorVariables

		#region PrivateVariables

		private int _oldXpValue;
		private int _newXpValue;
		private int _oldNextLevelXpValue;
		private int _newNextLevelXpValue;

		#endregion PrivateVariables

		#region PublicMethods

		public void Initialize(int addedXpValue, int oldXpValue, int newXpValue, int oldNextLevelXpValue,
			int newNextLevelXpValue)
		{
			_oldXpValue = oldXpValue;
			_newXpValue = newXpValue;
			_oldNextLevelXpValue = oldNextLevelXpValue;
			_newNextLevelXpValue = newNextLevelXpValue;

			PopulateAddedXpLabel(addedXpValue);
			PopulateProgressBar(oldXpValue, oldNextLevelXpValue);
			// The labels show the final values right away, while the bar stays at the old ratio
			// until the sequence runs.
			PopulateCurrentXpLabel(newXpValue);
			PopulateNextLevelXpLabel(newNextLevelXpValue);
		}

		public void Dispose()
		{
			// Stops every LeanTween started on this GameObject by the methods below.
			LeanTween.cancel(gameObject);
		}

		public void StartAnimationSequence()
		{
			FadeOutAddedXpLabel(() =>
			{
				PlayFillingAnimation(_oldXpValue, _newXpValue, _oldNextLevelXpValue, _newNextLevelXpValue, () => { });
				FadeInXpLabels(() => { });
			});
		}

		public void Show()
		{
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		#endregion

		#region PrivateMethods
		
		private void FadeOutAddedXpLabel(System.Action callback)
		{
			LeanTween.value(gameObject, 1f, 0f, _addedValueFadeOutTweenDuration)
				.setOnUpdate(value => { _addedXpLabelCanvasGroup.alpha = value; })
				.setOnComplete(callback);
		}

		private void FadeInXpLabels(System.Action callback)
		{
			LeanTween.value(gameObject, 0f, 1f, _xpValuesFadeOutTweenDuration)
				.setOnUpdate(value => { _xpValuesCanvasGroup.alpha = value; })
				.setOnComplete(callback);
		}

		private void PlayFillingAnimation(int oldXpValue, int newXpValue, int oldNextLevelXpValue,
			int newNextLevelXpValue, System.Action callback)
		{
			// A changed threshold or a lower new XP is treated as a level-up: fill to full, then
			// restart from zero with the new threshold. Example: going from 50/100 to 30/200 fills
			// 0.5 to 1 while counting 50 to 100, then fills 0 to 0.15. The recursive call passes
			// equal thresholds and XP 0, so it always takes the else branch, and at most one wrap
			// is animated.
			if (oldNextLevelXpValue != newNextLevelXpValue || newXpValue < oldXpValue)
			{
				var animationDuration = GetFillAnimationDuration(1f - (float) oldXpValue / oldNextLevelXpValue,
					oldNextLevelXpValue);
				LeanTween.value(gameObject, (float) oldXpValue / oldNextLevelXpValue, 1f, animationDuration)
					.setOnUpdate(PopulateProgressBar)
					.setOnComplete(() =>
					{
						PlayFillingAnimation(0, newXpValue, newNextLevelXpValue, newNextLevelXpValue, callback);
					});

				PopulateNextLevelXpLabel(oldNextLevelXpValue);
				PlayCountUpAnimation(oldXpValue, oldNextLevelXpValue, animationDuration);
			}
			else
			{
				var oldRatio = (float) oldXpValue / oldNextLevelXpValue;
				var newRatio = (float) newXpValue / newNextLevelXpValue;
				var animationDuration = GetFillAnimationDuration(newRatio - oldRatio, oldNextLevelXpValue);

				LeanTween.value(gameObject, oldRatio, newRatio, animationDuration)
					.setOnUpdate(PopulateProgressBar)
					.setOnComplete(callback);

				PopulateNextLevelXpLabel(newNextLevelXpValue);
				PlayCountUpAnimation(oldXpValue, newXpValue, animationDuration);
			}
		}

		private void PlayCountUpAnimation(int fromValue, int toValue, float duration)
		{
			// Tweened float values are truncated to int for the label.
			LeanTween.value(gameObject, value => { PopulateCurrentXpLabel((int) value); }, fromValue, toValue,
				duration);
		}

		private void PopulateAddedXpLabel(int addedXp)
		{
			// balanceFormat from the localization parameters is used as the numeric format string.
			_addedXpLabel.text = addedXp.ToString(ScriptLocalization.Parameter.balanceFormat);
		}

		private void PopulateCurrentXpLabel(int currentXp)
		{
			_currentXPLabel.text = currentXp.ToString(ScriptLocalization.Parameter.balanceFormat);
		}

		private void PopulateNextLevelXpLabel(int nextLevelXp)
		{
			_nextLevelXPLabel.text = nextLevelXp.ToString(ScriptLocalization.Parameter.balanceFormat);
		}
		
		private void PopulateProgressBar(int xpValue, int maxXpValue)
		{
			_progressBarSlider.value = (float) xpValue / maxXpValue;
		}

		/// <summary>
		/// This overload is the tween's update callback and receives the ratio directly.
		/// </summary>
		private void PopulateProgressBar(float percentage)
		{
			_progressBarSlider.value = percentage;
		}

		/// <summary>
		/// Example: with a 2-second setting, delta 0.5 and max 100 this returns 2 × (1 − 0.005) =
		/// 1.99.
		/// </summary>
		private float GetFillAnimationDuration(float deltaValue, int maxValue)
		{
			return _progressBarFillTweenDuration * (1f - deltaValue / maxValue);
		}

		#endregion PrivateMethods
	}
}
