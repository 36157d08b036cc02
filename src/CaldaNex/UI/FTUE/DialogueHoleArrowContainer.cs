/*
 * Holds four arrow RectTransforms placed around a tutorial highlight and shows the one for a
 * chosen side. TutorialPopupTrigger creates this container or takes it from a border prefab. It
 * calls SetDirection with the configured side on activation and with None on completion.
 */
using UnityEngine;

namespace CaldaNex.UI.FTUE
{
	public class DialogueHoleArrowContainer : MonoBehaviour
	{
		[SerializeField] private RectTransform _left;
		[SerializeField] private RectTransform _top;
		[SerializeField] private RectTransform _right;
		[SerializeField] private RectTransform _bottom;

		public RectTransform Left
		{
			get { return _left; }
		}

		public RectTransform Top
		{
			get { return _top; }
		}

		public RectTransform Right
		{
			get { return _right; }
		}

		public RectTransform Bottom
		{
			get { return _bottom; }
		}

		/// <summary>
		/// Exactly one arrow stays active for Left, Right, Top or Bottom; None and any other value
		/// hide all four. Each case touches all four references, so each one must be assigned.
		/// </summary>
		public void SetDirection(TutorialPopupTrigger.TutorialArrowPosition direction)
		{
			switch (direction)
			{
				case TutorialPopupTrigger.TutorialArrowPosition.Left:
					Top.gameObject.SetActive(false);
					Right.gameObject.SetActive(false);
					Left.gameObject.SetActive(true);
					Bottom.gameObject.SetActive(false);
					break;
				case TutorialPopupTrigger.TutorialArrowPosition.Right:
					Top.gameObject.SetActive(false);
					Right.gameObject.SetActive(true);
					Left.gameObject.SetActive(false);
					Bottom.gameObject.SetActive(false);
					break;
				case TutorialPopupTrigger.TutorialArrowPosition.Top:
					Top.gameObject.SetActive(true);
					Right.gameObject.SetActive(false);
					Left.gameObject.SetActive(false);
					Bottom.gameObject.SetActive(false);
					break;
				case TutorialPopupTrigger.TutorialArrowPosition.Bottom:
					Top.gameObject.SetActive(false);
					Right.gameObject.SetActive(false);
					Left.gameObject.SetActive(false);
					Bottom.gameObject.SetActive(true);
					break;
				default:
					Top.gameObject.SetActive(false);
					Right.gameObject.SetActive(false);
					Left.gameObject.SetActive(false);
					Bottom.gameObject.SetActive(false);
					break;
			}
		}
	}
}
