/*
 * Renders one quest-line tile. Initialize fills the header, description, progress, timer and
 * buttons from a QuestLineData. It highlights the tile when the mission controller reports
 * collectible quests. On an open quest line it can replace the description with a restrictions
 * panel built from the first quest's failing restrictions. Dependencies arrive through Zenject's
 * Construct, which must run before Initialize. Joining goes through the mission controller: its
 * callback re-runs Initialize with the returned data, may fire an intro dialogue, and then raises
 * the same details signal as the view button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Data.Cloudsync;
using CaldaNex.Data.FTUE;
using CaldaNex.Data.Missions;
using CaldaNex.Interfaces;
using static CaldaNex.UI.FTUE.DialoguePopup;
using I2.Loc;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex.View.QuestLine
{
    public class QuestLineNode : MonoBehaviour
    {
        [SerializeField, TabGroup("Header")] private TextMeshProUGUI _headerText;
        [SerializeField, TabGroup("Description")] 
        private TextMeshProUGUI _descriptionText;
        [SerializeField, TabGroup("Description")] 
        private GameObject _descriptionPanelGameObject;
        [SerializeField, TabGroup("Progress")] private TextMeshProUGUI _progressText;
        [SerializeField, TabGroup("Timer")] private TextMeshProTimer _timerText;
        [SerializeField, TabGroup("Timer")] private GameObject _timerPanelGameObject;
        [SerializeField, TabGroup("Button")] private GameObject _viewButtonGameObject;
        [SerializeField, TabGroup("Button")] private GameObject _joinButtonGameObject;
        [SerializeField, TabGroup("Background")] private Image _backgroundImage;
        [SerializeField, TabGroup("Background")] private Material _disabledBackgroundMaterial;
        [SerializeField, TabGroup("Background")] private Material _enabledBackgroundMaterial;
        [SerializeField, TabGroup("Restrictions")] private RestrictionsPanel _restrictionsPanel;
        [SerializeField, TabGroup("Counter")] private CompletedQuestsCounter _completedQuestsCounter;
        [SerializeField, TabGroup("Border")] private Image _borderImage;
        [SerializeField, TabGroup("Border")] private Material _highlightedBorderMaterial;
        [SerializeField, TabGroup("Border")] private Material _normalBorderMaterial;

        private SignalBus _signalBus;
        private ILocalizationController _localizationController;
        private IDownloadController _downloadController;
        private IMissionController _missionController;
        private ICloudSyncController _cloudSyncController;
        private QuestLineDialogueManager _questLineDialogueManager;
        private IFTUEController _ftueController;

        /// <summary>
        /// Data from the most recent Initialize call. Both button handlers read its Id, so the
        /// field is null and a click would throw until Initialize has run.
        /// </summary>
        private QuestLineData _questLineData;

        /// <summary>
        /// Zenject injection entry point. It only stores the services; nothing else on this
        /// component is usable until it has been called.
        /// </summary>
        [Inject]
        void Construct(
            SignalBus signalBus,
            ILocalizationController localizationController,
            IMissionController missionController,
            IDownloadController downloadController,
            QuestLineDialogueManager questLineDialogueManager,
            ICloudSyncController cloudSyncController,
            IFTUEController ftueController)
        {
            _ftueController = ftueController;
            _signalBus = signalBus;
            _localizationController = localizationController;
            _missionController = missionController;
            _downloadController = downloadController;
            _questLineDialogueManager = questLineDialogueManager;
            _cloudSyncController = cloudSyncController;
        }

        /// <summary>
        /// Can run more than once on the same node, because the join callback calls it again with
        /// updated data. Every visual it touches is therefore set or reset here rather than assumed
        /// from the prefab.
        /// </summary>
        public void Initialize(QuestLineData data)
        {
            _questLineData = data;

            // Title and description come from localization terms keyed by the quest line's
            // LocalizationId, not from fields on the data.
            _headerText.text = LocalizationManager.GetTranslation($"Quests/QuestLine/{data.LocalizationId}/Title");
            _descriptionText.text = LocalizationManager.GetTranslation($"Quests/QuestLine/{data.LocalizationId}/Description");

            // Resets a highlight left over from an earlier Initialize. Highlight below may set it
            // again.
            _borderImage.material = _normalBorderMaterial;

            PopulateBackgroundImage(data);
            PopulateProgress(data);

            // Baseline before the switch: timer shown and both buttons hidden. This keeps a node
            // that goes from Open to Active after joining from showing the Join button next to
            // View. A state not listed in the switch keeps this baseline, with no timer set.
            _timerPanelGameObject.SetActive(true);
            _viewButtonGameObject.SetActive(false);
            _joinButtonGameObject.SetActive(false);
            // Upcoming counts down to the start date. Open and Active count down to the end date.
            // Ended hides the timer panel. Open offers Join; Active and Ended offer View.
            switch (data.State)
            {
                case QuestLineState.Upcoming:
                    _timerText.SetTimer(DateTime.Now, data.StartDate.ToDateTime());
                    break;
                case QuestLineState.Open:
                    _timerText.SetTimer(DateTime.Now, data.EndDate.ToDateTime());
                    _joinButtonGameObject.SetActive(true);
                    break;
                case QuestLineState.Active:
                    _timerText.SetTimer(DateTime.Now, data.EndDate.ToDateTime());
                    _viewButtonGameObject.SetActive(true);
                    break;
                case QuestLineState.Ended:
                    _timerPanelGameObject.SetActive(false);
                    _viewButtonGameObject.SetActive(true);
                    break;
            }

            _completedQuestsCounter.QuestLineId = data.Id;

            // A count above zero triggers Highlight, which also fires a focus signal. Every node
            // with collectible quests fires its own signal as its tiles are initialized.
            if (_missionController.GetCollectibleQuests(data.Id) > 0)
            {
                Highlight();
            }

            // Runs last because, for an open quest line, it can hide the Join button and change
            // the background material chosen earlier in this method.
            PopulateRestrictionsPanel(data);
        }

        /// <summary>
        /// The image URL is itself a localized term. A download starts only when that term's
        /// translation is non-empty, and the image is written straight into _backgroundImage.
        /// </summary>
        private void PopulateBackgroundImage(QuestLineData data)
        {
            if (!string.IsNullOrEmpty($"Quests/QuestLine/{data.LocalizationId}/ImageUrl") &&
                !string.IsNullOrEmpty(LocalizationManager
                    .GetTranslation($"Quests/QuestLine/{data.LocalizationId}/ImageUrl")))
            {
                _downloadController.GetImage( new Uri(LocalizationManager.GetTranslation($"Quests/QuestLine/{data.LocalizationId}/ImageUrl")), _backgroundImage);
            }
        }

        /// <summary>
        /// QuestLinesView listens for this signal and switches to the quest list of this quest
        /// line.
        /// </summary>
        public void OnViewButtonClicked()
        {
            _signalBus.Fire(new ShowQuestLineDetailsSignal(_questLineData.Id));
        }

        /// <summary>
        /// Join is asynchronous through the mission controller. Nothing changes on the node until
        /// the callback delivers the joined quest line's data.
        /// </summary>
        public void OnJoinButtonClicked()
        {
            _missionController.JoinQuestLine(_questLineData.Id,
                (data) =>
                {
                    // Rebuilds the tile from the returned data, so its state, timer and buttons
                    // reflect the join. It also replaces _questLineData, which the following lines
                    // read.
                    Initialize(data);

                    // The join dialogue is skipped while a tutorial is running. Otherwise the
                    // payloads for this quest line, with 0 as the second argument, are sent as a
                    // DialoguePopup signal.
                    if (!_ftueController.TutorialIsInProgress)
                    {
                        List<global::CaldaNex.UI.FTUE.DialoguePopup.Signal.Payload> popupPayloads = _questLineDialogueManager.GetDialoguePopupPayload(_questLineData.Id, 0);
                        _signalBus.Fire(new global::CaldaNex.UI.FTUE.DialoguePopup.Signal(popupPayloads, true));
                    }

                    // Always opens the quest-line details after joining, whether or not a dialogue
                    // was fired.
                    OnViewButtonClicked();
                });
        }

        /// <summary>
        /// Progress is the CurrentIndex (0 when null). A completed quest line instead shows its
        /// full quest count, taken from QuestIds, or from QuestCollection when QuestIds is null.
        /// For example, CurrentIndex 2 with 5 non-secret quests gives 2 and 5; the same line
        /// completed gives 5 and 5.
        /// </summary>
        private void PopulateProgress(QuestLineData data)
        {
            var count = data.CurrentIndex ?? 0;
            
            if(data.IsCompleted == true)
            {
                
                if (data.QuestIds != null)
                {
                    count = data.QuestIds.Length;
                }
                else if (data.QuestCollection != null)
                {
                    count = data.QuestCollection.Count;
                }
                
            }
            
            // The total becomes "?" when a secret quest would otherwise be revealed by the count.
            var totalCount = "";

            // With a loaded QuestCollection, a secret quest hides the total only while it is
            // neither open nor complete. Once every secret quest is open or done, the real count
            // shows.
            if (data.QuestCollection != null && data.QuestCollection.Count > 0)
            {
                var areAnySecretsActive = false;
                foreach (QuestData quest in data.QuestCollection.Values)
                {
                    if (quest.IsSecret == true &&
                        !quest.IsOpen &&
                        !quest.IsComplete)
                    {
                        areAnySecretsActive = true;
                        break;
                    }
                }

                totalCount = areAnySecretsActive ? "?" : data.QuestCollection.Count.ToString();
            }
            else
            {
                // Without a collection, each QuestId is looked up in the cloud-sync quest cache.
                // Any cached quest marked secret hides the total, whatever its open state. Ids
                // missing from the cache are ignored.
                var areAnySecretsActive = false;
                foreach (var questId in data.QuestIds)
                {
                    var quest = _cloudSyncController.QueryCache<QuestsCache, QuestDataSynced>(x => x.Id == questId);
                    if (quest != null)
                    {
                        if (quest.IsSecret == true)
                        {
                            areAnySecretsActive = true;
                            break;
                        }
                    }
                }

                totalCount = areAnySecretsActive ? "?" : data.QuestIds.Length.ToString();
                

            }

            // Fills the PROGRESS and TOTAL placeholders of the localized stages template.
            _progressText.text = LocalizationManager.GetTranslation("Interface/QuestLines/Stages")
                .BindLocalizedValues("PROGRESS", count.ToString())
                .BindLocalizedValues("TOTAL", totalCount);
        }

        /// <summary>
        /// Applies only to open quest lines with at least one quest id, and uses only the first
        /// quest's restrictions from the cloud-sync cache. On any early return the restrictions
        /// panel, description panel and background material are left as they were.
        /// </summary>
        private void PopulateRestrictionsPanel(QuestLineData data)
        {
            if (data.State != QuestLineState.Open)
            {
                return;
            }

            if (data.QuestIds == null || data.QuestIds.Length == 0)
            {
                return;
            }

            var initialQuestId = data.QuestIds.First();
            var quest = _cloudSyncController.QueryCache<QuestsCache, QuestDataSynced>(x => x.Id == initialQuestId);

            if (quest == null)
            {
                return;
            }

            // If the combined restriction check fails, the description is swapped for the
            // restrictions panel. That panel lists only the individual restrictions that fail on
            // their own, and the tile gets the disabled background with no Join button.
            if (quest.Restrictions != null && quest.Restrictions.Length > 0 && !_missionController.CheckQuestRestrictions(quest.Restrictions.ToList()))
            {
                _descriptionPanelGameObject.SetActive(false);
                _restrictionsPanel.gameObject.SetActive(true);
                
                var restrictions = quest.Restrictions.Where(x => !_missionController.CheckQuestRestriction(x)).ToList();
                _restrictionsPanel.Initialize(restrictions);

                _joinButtonGameObject.SetActive(false);
                _backgroundImage.material = _disabledBackgroundMaterial;
            }
            else
            {
                // No restrictions, or all of them pass: the panel is hidden and the enabled
                // background is used. The Join button set earlier stays visible.
                _restrictionsPanel.gameObject.SetActive(false);
                _backgroundImage.material = _enabledBackgroundMaterial;
            }
        }

        /// <summary>
        /// Fires the focus signal with this tile's RectTransform; QuestLinesView handles it by
        /// tweening the quest-line container to the tile. It also switches the border to the
        /// highlighted material.
        /// </summary>
        private void Highlight()
        {
            _signalBus.Fire(new FocusToQuestLineNodeSignal(GetComponent<RectTransform>()));
            _borderImage.material = _highlightedBorderMaterial;
        }
    }
}
