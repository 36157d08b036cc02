/*
 * Signal payload carrying the RectTransform of a quest node to focus on.
 */
using UnityEngine;

namespace CaldaNex.View.QuestLine
{
	public class FocusToQuestNodeSignal
	{
		public RectTransform RectTransform { get; }

		public FocusToQuestNodeSignal(RectTransform rectTransform)
		{
			RectTransform = rectTransform;
		}
	}
}
