/*
 * Displays one quest requirement, either as an objective row with a progress bar or as a challenge
 * row with a start button. Initialize stores the requirement index and quest ids, hides both
 * panels, then fills the one that matches the requirement's Type. The challenge id saved while
 * populating is sent with those ids to the mission controller when the button is clicked, so
 * Initialize must run before any click. The tick object is shared by both layouts and set by
 * whichever populate method runs.
 */
using CaldaNex.Data.Missions;
using CaldaNex.Interfaces;
using Sirenix.OdinInspector;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex.UI
{
    public class RequirementPanel : MonoBehaviour
    {
        #region Common
        [SerializeField, TabGroup("Common")]
        GameObject _tickGameObject;
        #endregion

        #region Objective
        [SerializeField, TabGroup("Objective")]
        GameObject _objectivePanelGameObject;

        [SerializeField, TabGroup("Objective")]
        I2.Loc.Localize _objectiveDescriptionLocalize;

        [SerializeField, TabGroup("Objective")]
        TextMeshProUGUI _objectiveProgressText;

        [SerializeField, TabGroup("Objective")]
        UnityEngine.UI.Slider _objectiveProgressSlider;
        #endregion

        #region Challenge
        [SerializeField, TabGroup("Challenge")]
        GameObject _challengePanelGameObject;

        [SerializeField, TabGroup("Challenge")]
        TextMeshProUGUI _challengeDescriptionText;

        [SerializeField, TabGroup("Challenge")]
        GameObject _challengeButtonGameObject;
        #endregion

        IMissionController _missionController;
        IGameItemController _gameItemController;

        int _challengeId;
        int _requirementIndex;
        int _questLineId;
        int _questId;

        /// <summary>
        /// Receives the controllers through Zenject; the mission controller serves both the quest
        /// lookup and the challenge button.
        /// </summary>
        [Inject]
        void Construct(IMissionController missionController, IGameItemController gameItemController)
        {
            _missionController = missionController;
            _gameItemController = gameItemController;
        }

        public void Initialize(IRequirement requirement, int questLineId, int questId)
        {
            _requirementIndex = requirement.Index;
            _questLineId = questLineId;
            _questId = questId;

            // Both panels are hidden first, so a reused panel never shows the layout from a
            // previous requirement, and an unmatched Type leaves both hidden.
            _objectivePanelGameObject.SetActive(false);
            _challengePanelGameObject.SetActive(false);

            switch (requirement.Type)
            {
                case Type.Objective:
                    _objectivePanelGameObject.SetActive(true);
                    // The as-cast relies on Type agreeing with the concrete class; a mismatch
                    // passes null on.
                    PopulateObjective(requirement as ObjectiveRequirement);
                    break;

                case Type.Challenge:
                    _challengePanelGameObject.SetActive(true);
                    PopulateChallenge(requirement as ChallengeRequirement, questLineId, questId);
                    break;
            }
        }

        public void OnChallengeButtonClicked()
        {
            _missionController.InitiateChallenge(_challengeId, _questLineId, _questId, _requirementIndex);
        }

        void PopulateObjective(ObjectiveRequirement objective)
        {
            _objectiveDescriptionLocalize.Term = $"Tasks/{objective.ObjectiveLocaId}/Title";

            // A missing requirement binds a count of 0 rather than leaving the count unset.
            if (objective.Objective.Requirement.HasValue)
            {
                _objectiveDescriptionLocalize.BindCount((int)objective.Objective.Requirement.Value);
            }
            else
            {
                _objectiveDescriptionLocalize.BindCount(0);
            }

            // Only item collection objectives bind an item, looked up through the item controller
            // by the task's target category id.
            if (objective.Objective is OnCollectItem)
            {
                var collectItemTask = objective.Objective as OnCollectItem;
                _objectiveDescriptionLocalize.BindGSItem(_gameItemController.GetItem(collectItemTask.TargetCategoryId));
            }

            // The progress UI needs both values; if either is missing, the text and tick are
            // hidden and the slider keeps its previous values.
            if (objective.Objective.Requirement.HasValue && objective.Objective.Progress.HasValue)
            {
                // Progress is capped at the requirement: 7 of 5 shows "5 / 5", fills the slider
                // and turns the tick on, while 3 of 5 shows "3 / 5" with no tick.
                var progress = objective.Objective.Progress >= objective.Objective.Requirement
                    ? objective.Objective.Requirement
                    : objective.Objective.Progress;

                _objectiveProgressText.gameObject.SetActive(true);
                _objectiveProgressText.text = progress + " / " + objective.Objective.Requirement;
                _objectiveProgressSlider.maxValue = objective.Objective.Requirement.Value;
                _objectiveProgressSlider.value = progress.Value;

                _tickGameObject.SetActive(progress >= objective.Objective.Requirement);
            }
            else
            {
                _tickGameObject.SetActive(false);
                _objectiveProgressText.gameObject.SetActive(false);
            }
        }

        void PopulateChallenge(ChallengeRequirement challenge, int questLineId, int questId)
        {
            _challengeId = challenge.Id;

            string title = I2.Loc.LocalizationManager.GetTranslation($"Challenges/{challenge.Id}/Title");
            _challengeDescriptionText.text = I2.Loc.LocalizationManager.GetTranslation("Interface/QuestLines/CompleteChallenge") + 
                                             " " + 
                                             title;

            // First throws if the quest line has no quest with this id, so questId must belong to
            // questLineId.
            var lastQuest = _missionController.GetQuestsOfQuestLine(questLineId).First(x => x.Id == questId);
            // The expression reduces to "not complete or not open": the button hides only when the
            // quest is both complete and still open.
            var displayButton = (lastQuest.IsComplete && !lastQuest.IsOpen) || !lastQuest.IsComplete;
            // The tick follows the challenge's own completion flag, independent of the quest state
            // used for the button.
            _tickGameObject.SetActive(challenge.Completed);
            _challengeButtonGameObject.SetActive(displayButton);
        }

        public enum Type
        {
            Objective,
            Challenge
        }

        /// <summary>
        /// Type selects which panel and cast Initialize uses; Index is sent back with the challenge
        /// request.
        /// </summary>
        public interface IRequirement
        {
            Type Type { get; }
            int Index { get; }
        }

        public class ObjectiveRequirement : IRequirement
        {
            public Type Type => Type.Objective;
            public int Index { get; set; }
            public Objective Objective { get; set; }
            public int ObjectiveLocaId { get; set; }
        }

        public class ChallengeRequirement : IRequirement
        {
            public Type Type => Type.Challenge;
            public int Index { get; set; }
            public int Id { get; set; }
            public bool Completed { get; set; }
        }
    }
}
