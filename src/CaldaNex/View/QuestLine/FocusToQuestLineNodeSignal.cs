/*
 * Signal payload carrying the RectTransform of a quest line node to focus on.
 */
using UnityEngine;

namespace CaldaNex.View.QuestLine
{
	public class FocusToQuestLineNodeSignal
	{
		public RectTransform RectTransform { get; }

		public FocusToQuestLineNodeSignal(RectTransform rectTransform)
		{
			RectTransform = rectTransform;
		}
	}
}
