/*
 * Builds the dialogue popup sequence for a quest from localization terms. At construction every
 * term returned for the Dialogue category is parsed into a three-level map keyed by quest line id,
 * quest index and dialogue index. GetDialoguePopupPayload later reads one quest's entries from
 * that map and turns them into popup payloads with alternating speaker sides.
 */
using System;
using System.Collections.Generic;
using CaldaNex.Data.Dialogue;
using CaldaNex.Interfaces;
using static CaldaNex.UI.FTUE.DialoguePopup.Signal;
using Zenject;
using DialoguePayload = CaldaNex.UI.FTUE.DialoguePopup.Signal.Payload;

namespace CaldaNex.View.QuestLine
{
	public class QuestLineDialogueManager
	{
		private const char CategorySeparator = '/';
		private const char ParameterSeparator = '#';

		private readonly ILocalizationController _localizationController;
		/// <summary>
		/// Keyed quest line id, then quest index, then dialogue index; inner levels are created
		/// only when a dialogue is added, so an existing quest entry is never empty.
		/// </summary>
		private readonly Dictionary<int, Dictionary<int, Dictionary<int, DialogueData>>> _allDialogues;

		[Inject]
		public QuestLineDialogueManager(ILocalizationController localizationController)
		{
			_localizationController = localizationController;
			_allDialogues = new Dictionary<int, Dictionary<int, Dictionary<int, DialogueData>>>();

			LoadDialogues();
		}

		public List<DialoguePayload> GetDialoguePopupPayload(int questLineId, int questIndex)
		{
			var payloadList = new List<DialoguePayload>();

			// An unknown quest line or quest yields an empty list, so the last-element access
			// below is only reached with at least one payload.
			if (!_allDialogues.ContainsKey(questLineId) || !_allDialogues[questLineId].ContainsKey(questIndex))
			{
				return payloadList;
			}

			foreach (var dialogueKVP in _allDialogues[questLineId][questIndex])
			{
				var dialogueData = dialogueKVP.Value;
				var payload = new DialoguePayload()
				{
					speaker = dialogueData.SpeakerId,
					textTerm = dialogueData.Term,
					usePortrait = true
				};

				payloadList.Add(payload);
			}

			for (int i = 0; i < payloadList.Count; i++)
			{
				// Even positions speak from the left and odd ones from the right, so three lines
				// give left, right, left.
				payloadList[i].speakerPositionLeft = i % 2 == 0;
			}

			// Only the final payload is flagged to close the popup.
			payloadList[payloadList.Count - 1].close = true;

			return payloadList;
		}

		private void LoadDialogues()
		{
			var terms = _localizationController.GetTermsList("Dialogue");
			foreach (var term in terms)
			{
				var splitByCategoryTerm = term.Split(CategorySeparator);
				if (splitByCategoryTerm.Length != 3 || splitByCategoryTerm[1] != "QuestLine")
				{
					continue;
				}

				var categoryTerm = splitByCategoryTerm[2];
				var splitCategoryTerm = categoryTerm.Split(ParameterSeparator);
				if (splitCategoryTerm.Length != 4)
				{
					continue;
				}

				AddDialog
				(
					int.Parse(splitCategoryTerm[0]),
					int.Parse(splitCategoryTerm[1]),
					int.Parse(splitCategoryTerm[2]),
					int.Parse(splitCategoryTerm[3])
				);
			}
		}

		private void AddDialog(int questLineId, int questIndex, int dialogueIndex, int speakerId)
		{
			var dialogueData = new DialogueData()
			{
				Term = $"Dialogue/QuestLine/{questLineId}#{questIndex}#{dialogueIndex}#{speakerId}",
				SpeakerId = speakerId
			};

			if (!_allDialogues.ContainsKey(questLineId))
			{
				_allDialogues.Add(questLineId, new Dictionary<int, Dictionary<int, DialogueData>>());
			}

			if (!_allDialogues[questLineId].ContainsKey(questIndex))
			{
				_allDialogues[questLineId].Add(questIndex, new Dictionary<int, DialogueData>());
			}

			if (!_allDialogues[questLineId][questIndex].ContainsKey(dialogueIndex))
			{
				_allDialogues[questLineId][questIndex].Add(dialogueIndex, new DialogueData());
			}

			// A repeated key overwrites the earlier entry with the new term and speaker.
			_allDialogues[questLineId][questIndex][dialogueIndex] = dialogueData;
		}
	}
}
