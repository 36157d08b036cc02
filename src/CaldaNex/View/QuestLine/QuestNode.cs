/*
 * Renders one quest of a quest line as a card whose look depends on where the quest sits against
 * the line's active index. Passed quests and the open active quest show their requirements, later
 * quests are greyed and locked, and the unopened active quest shows whatever restrictions still
 * block it. Zenject calls Construct first, which creates the child lists and subscribes to two
 * signals that OnDestroy later unsubscribes. Initialize must run next, because it stores the
 * quest, line id and index that the button and signal handlers read. Button clicks go through the
 * mission controller, whose callbacks refresh the card, while SetButtons picks the action button
 * from IsOpen and IsComplete.
 */
using CaldaNex.Data.Common;
using CaldaNex.Data.Equipment;
using CaldaNex.Data.Missions;
using CaldaNex.Data.Quests;
using CaldaNex.Interfaces;
using CaldaNex.UI;
using CaldaNex.UI.Popup;
using CaldaNex.View.Formation;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex.View.QuestLine
{
    
    public class QuestNode : MonoBehaviour
    {
        #region GameObject References
        [SerializeField, TabGroup("References")]
        private GameObject _requirementPrefab;
        [SerializeField, TabGroup("General")]
        private Image _backgroundImage;
        [SerializeField, TabGroup("General")]
        private Material _disabledBackgroundMaterial;
        [SerializeField, TabGroup("General")]
        private Material _enabledBackgroundMaterial;
        [SerializeField, TabGroup("General")]
        private RestrictionsPanel _restrictionsPanel;
        [SerializeField, TabGroup("Border")]
        private Image _borderImage;
        [SerializeField, TabGroup("Border")]
        private Material _highlightedBorderMaterial;
        [SerializeField, TabGroup("Border")]
        private Material _normalBorderMaterial;
        [SerializeField, TabGroup("Upper Panel")]
        private TextMeshProUGUI _headerText;

        [SerializeField, TabGroup("Upper Panel")]
        private TextMeshProUGUI _descriptionText;
        [SerializeField, TabGroup("Upper Panel")]
        private RectTransform _rewardsContainer;
        [SerializeField, TabGroup("Upper Panel")]
        private ScrollRect _rewardsPanelScrollRect;
        /// <summary>
        /// Scrolling in the rewards panel is enabled only when the quest's reward count reaches
        /// this value; with the default of 4, three rewards leave the ScrollRect disabled.
        /// </summary>
        [SerializeField, TabGroup("Upper Panel")]
        private int _minNumberOfRewardsForScrollableBehavior = 4;
        [SerializeField, TabGroup("Upper Panel")]
        private GameObject _checkmarkGameObject;
        [SerializeField, TabGroup("Upper Panel")]
        private GameObject _lockedGameObject;
        [SerializeField, TabGroup("Upper Panel")]
        private GameObject _unlockedGameObject;
        [SerializeField, TabGroup("Upper Panel")]
        private GameObject _rewardsButtonGameObject;
        [SerializeField, TabGroup("Upper Panel")]
        private GameObject _rewardsPanelGameObject;
        [SerializeField, TabGroup("Lower Panel")]
        private RectTransform _requirementsContainer;
        [SerializeField, TabGroup("Lower Panel")]
        private GameObject _collectButtonGameObject;
        [SerializeField, TabGroup("Lower Panel")]
        private GameObject _collectedButtonGameObject;
        [SerializeField, TabGroup("Lower Panel")]
        private GameObject _goButtonGameObject;
        [SerializeField, TabGroup("Lower Panel")]
        private GameObject _readyToUnlockTextGameObject;
        [SerializeField, TabGroup("Lower Panel")]
        private GameObject _unlockButtonGameObject;
        [SerializeField, TabGroup("Lower Panel")]
        private GameObject _lockedButtonGameObject;
        [SerializeField, TabGroup("Lower Panel")]
        private GameObject _requirementsNotAvailableTextGameObject;
        /// <summary>
        /// Shown once the quest is complete and every challenge requirement is completed; All is
        /// true on an empty sequence, so a completed, closed quest with no challenge requirements
        /// shows it too.
        /// </summary>
        [SerializeField, TabGroup("Lower Panel")]
        private GameObject _replayableChallengesPanel;
        #endregion GameObject References

        #region Injection
        /// <summary>
        /// Used to inject requirement panels instantiated at runtime; when it is null, those panels
        /// are created without injection.
        /// </summary>
        private DiContainer _context;
        private ILocalizationController _localizationController;
        private IDownloadController _downloadController;
        private IMissionController _missionController;
        private SalaryReward.Factory _currencyFactory;
        private IAssetController _assetController;
        private ItemCard.Pool _itemCardPool;
        private QuestLineDialogueManager _questLineDialogueManager;
        private SignalBus _signalBus;
        private MenuTile _menuTile;
        #endregion Injection
        #region Data

        /// <summary>
        /// Last known current index of the quest line; Initialize sets it when given one, and
        /// ActiveQuestChangedSignal refreshes it from the mission controller; otherwise it stays 0.
        /// </summary>
        private int _currentActiveIndex;
        /// <summary>
        /// Zero-based position of this quest in its line; the header shows it plus one.
        /// </summary>
        private int _index;
        private int _questLineId;
        private QuestData _questData;
        /// <summary>
        /// Reward item cards come from the pool and are despawned, not destroyed, when the rewards
        /// are rebuilt or the node is destroyed.
        /// </summary>
        private List<ItemCard> _rewardItemCards;
        private List<GameObject> _rewardCurrencyGameObjects;
        private List<RequirementPanel> _requirementPanels;
        #endregion Data

        /// <summary>
        /// Lists are created here rather than in Initialize so OnDestroy and the populate methods
        /// can iterate them even if Initialize never ran.
        /// </summary>
        [Inject]
        private void Construct(DiContainer context, ILocalizationController localizationController, IDownloadController downloadController, IMissionController missionController, SalaryReward.Factory currencyFactory, IAssetController assetController, ItemCard.Pool itemCardPool, QuestLineDialogueManager questLineDialogueManager, SignalBus signalBus)
        {
            this._context = context;
            this._localizationController = localizationController;
            this._downloadController = downloadController;
            this._missionController = missionController;
            this._currencyFactory = currencyFactory;
            this._assetController = assetController;
            this._itemCardPool = itemCardPool;
            this._questLineDialogueManager = questLineDialogueManager;
            this._signalBus = signalBus;
            _rewardItemCards = new List<ItemCard>();
            _rewardCurrencyGameObjects = new List<GameObject>();
            _requirementPanels = new List<RequirementPanel>();

            _signalBus.Subscribe<ActiveQuestChangedSignal>(OnActiveQuestChangedSignalReceived);
            _signalBus.Subscribe<QuestUpdatedSignal>(OnQuestUpdatedSignalReceived);
        }

        private void OnDestroy()
        {
            _signalBus.Unsubscribe<ActiveQuestChangedSignal>(OnActiveQuestChangedSignalReceived);
            _signalBus.Unsubscribe<QuestUpdatedSignal>(OnQuestUpdatedSignalReceived);

            foreach (ItemCard card in _rewardItemCards)
            {
                _itemCardPool.Despawn(card);
            }
        }

        /// <summary>
        /// A null currentActiveIndex means no active position is known; the quest then takes the
        /// enabled branch and secret handling is skipped.
        /// </summary>
        public void Initialize(MenuTile menuTile, QuestData data, int index, int questLineId, int? currentActiveIndex)
        {
            this._menuTile = menuTile;
            this._questData = data;
            this._questLineId = questLineId;
            this._index = index;

            // With no value the previous index is kept, which is 0 on a fresh node.
            if (currentActiveIndex.HasValue)
            {
                this._currentActiveIndex = currentActiveIndex.Value;
            }

            PopulateHeader(index);
            PopulateDescriptionText(data);
            PopulateBackgroundImage(data);

            // Start from the normal border; SetButtons highlights it again when the quest is
            // complete but not yet collected.
            SetBorderImage(false);

            // Enabled when the active index has passed this quest, when this is the active quest
            // and it is open, or when no index is known. Example: with active index 3, quest 1 and
            // open quest 3 are enabled, an unopened quest 3 takes the else branch with the
            // unlocked icon, and quest 5 is locked.
            if ((currentActiveIndex.HasValue && currentActiveIndex.Value > index) ||
                ((currentActiveIndex.HasValue && currentActiveIndex.Value == index) && data.IsOpen) ||
                (currentActiveIndex.HasValue == false))
            {
                PopulateRequirements(data);
                _backgroundImage.material = _enabledBackgroundMaterial;
                _requirementsNotAvailableTextGameObject.SetActive(false);
                _lockedButtonGameObject.SetActive(false);
                _checkmarkGameObject.SetActive(data.IsComplete);

                // Complete and closed means the reward was collected; the reward list replaces the
                // description only for quests with challenge requirements.
                if (data.IsComplete && data.IsOpen == false)
                {
                    _rewardsButtonGameObject.SetActive(false);
                    if (data.Requirements.OfType<ChallengeRequirementData>().Any())
                    {
                        PopulateRewards(data);
                    }

                    if (_questData.Requirements.OfType<ChallengeRequirementData>().All(x => x.IsCompleted) && _questData.IsComplete) {
                        _replayableChallengesPanel.SetActive(true);
                    }
                }
                else
                {
                    _rewardsButtonGameObject.SetActive(true);
                }
            }
            else
            {
                _backgroundImage.material = _disabledBackgroundMaterial;
                _requirementsNotAvailableTextGameObject.SetActive(true);
                // The unopened active quest gets the unlocked icon and its blocking restrictions;
                // any quest further ahead gets the lock icon and locked button.
                if (currentActiveIndex.HasValue && currentActiveIndex.Value == index)
                {
                    _lockedGameObject.SetActive(false);
                    _unlockedGameObject.SetActive(true);
                    _lockedButtonGameObject.SetActive(false);
                    PopulateRestrictions(data);
                }
                else
                {
                    _lockedGameObject.SetActive(true);
                    _unlockedGameObject.SetActive(false);
                    _lockedButtonGameObject.SetActive(true);
                }
            }

            // Secret quests can be hidden only when an active index is known.
            if (currentActiveIndex.HasValue)
            {
                _currentActiveIndex = currentActiveIndex.Value;
                SetSecretState(_currentActiveIndex, index);
            }

            // Only the active quest may get the unlock button; SetButtons also hides the
            // not-available text set above, so it ends hidden.
            SetButtons(data, currentActiveIndex.HasValue && currentActiveIndex.Value == index);
        }

        public void OnRewardsButtonClicked()
        {
            _signalBus.Fire(new FullRewardsPopup.Signal(_questData));
        }

        /// <summary>
        /// The callback returns fresh quest data and the quest's index; the card switches to the
        /// open state, plays the dialogue for that index and rebuilds header and secret state from
        /// it rather than from _index.
        /// </summary>
        public void OnUnlockButtonClicked()
        {
            _missionController.UnlockQuest(_questLineId, _questData.Id, (questData, index) =>
            {
                this._questData = questData;

                _backgroundImage.material = _enabledBackgroundMaterial;
                _lockedGameObject.SetActive(false);
                _unlockedGameObject.SetActive(false);
                PopulateRequirements(_questData);
                _rewardsButtonGameObject.SetActive(true);
                _requirementsNotAvailableTextGameObject.SetActive(false);
                _lockedButtonGameObject.SetActive(false);
                SetButtons(_questData, true);
                ShowQuestDialogue(index);
                SetSecretState(_currentActiveIndex, index);
                PopulateHeader(index);
            });
        }

        public void OnCollectButtonClicked()
        {
            // The quest is marked closed locally so SetButtons shows the collected state, then the
            // card repeats Initialize's complete-and-closed handling.
            _missionController.CloseQuest(_questLineId, _questData.Id, nextQuestIndex =>
            {
                _questData.IsOpen = false;
                SetButtons(_questData, false);
                SetBorderImage(false);
                PopulateRequirements(_questData);
                if (_questData.Requirements.OfType<ChallengeRequirementData>().Any())
                {
                    PopulateRewards(_questData);
                }

                if (_questData.Requirements.OfType<ChallengeRequirementData>().All(x => x.IsCompleted) && _questData.IsComplete) {
                    _replayableChallengesPanel.SetActive(true);
                }
            });
        }

        /// <summary>
        /// A quest can start a challenge directly only when it has exactly one challenge
        /// requirement; any other count logs a warning and does nothing. SetButtons shows Go only
        /// for a single requirement that is a challenge.
        /// </summary>
        public void OnGoButtonClicked()
        {
            var challenges = _questData.Requirements.OfType<ChallengeRequirementData>().ToList();
            if (challenges.Count == 1)
            {
                _missionController.InitiateChallenge((int)challenges[0].ChallengeId, _questLineId, _questData.Id, 0);
            }
            else
            {
                Debug.LogWarning("Failed attempt to GO to a challenge.");
            }
        }

        private void SetBorderImage(bool isHighlighted)
        {
            _borderImage.material = isHighlighted ? _highlightedBorderMaterial : _normalBorderMaterial;
        }

        /// <summary>
        /// All three action buttons are hidden first and the checks run in order, each later match
        /// overriding earlier ones: open and incomplete with one challenge gives Go, complete and
        /// open gives Collect plus highlight, complete and closed gives Collected and hides the
        /// rewards button.
        /// </summary>
        private void SetButtons(QuestData data, bool isCurrentActiveQuest)
        {
            _collectButtonGameObject.SetActive(false);
            _collectedButtonGameObject.SetActive(false);
            _goButtonGameObject.SetActive(false);

            var challenges = data.Requirements.OfType<ChallengeRequirementData>().ToList();

            if (data.IsOpen && data.IsComplete == false && data.Requirements.Length == 1 && challenges.Count == 1)
            {
                _goButtonGameObject.SetActive(true);
            }

            if (data.IsComplete && data.IsOpen)
            {
                _goButtonGameObject.SetActive(false);
                _collectButtonGameObject.SetActive(true);
                Highlight();
            }

            if (data.IsComplete && data.IsOpen == false)
            {
                _goButtonGameObject.SetActive(false);
                _collectedButtonGameObject.SetActive(true);
                _rewardsButtonGameObject.SetActive(false);
            }

            // Unlock appears only for the active quest that is neither open nor complete and whose
            // restrictions the mission controller accepts; both branches hide the not-available
            // text.
            if (isCurrentActiveQuest && data.IsOpen == false && data.IsComplete == false && _missionController.CheckQuestRestrictions(data.Restrictions.ToList()))
            {
                _unlockButtonGameObject.SetActive(true);
                _requirementsNotAvailableTextGameObject.SetActive(false);
                _readyToUnlockTextGameObject.SetActive(true);
                _lockedButtonGameObject.SetActive(false);
            }
            else
            {
                _requirementsNotAvailableTextGameObject.SetActive(false);
                _unlockButtonGameObject.SetActive(false);
                _readyToUnlockTextGameObject.SetActive(false);
            }
        }

        private void ShowQuestDialogue(int questIndex)
        {
            var payload = _questLineDialogueManager.GetDialoguePopupPayload(_questLineId, questIndex);
            _signalBus.Fire(new UI.FTUE.DialoguePopup.Signal(payload, true));
        }
        
        private void OnActiveQuestChangedSignalReceived(ActiveQuestChangedSignal signal)
        {
            // Every node refreshes its stored index on any change; a null CurrentIndex becomes 0.
            _currentActiveIndex = _missionController.QuestLines.FirstOrDefault(x => x.Id == _questLineId).CurrentIndex ??
                                  default;
            // Only the matching node switches to the unlockable look; PopulateRestrictions runs
            // afterwards so it can hide the unlock button again when restrictions still fail.
            if (signal.QuestLineId == _questLineId && signal.QuestId == _questData.Id)
            {
                _borderImage.material = _normalBorderMaterial;
                _unlockButtonGameObject.SetActive(true);
                _requirementsNotAvailableTextGameObject.SetActive(false);
                _readyToUnlockTextGameObject.SetActive(true);
                _lockedButtonGameObject.SetActive(false);
                PopulateRestrictions(_questData);
                SetSecretState(_currentActiveIndex, _index);
            }
        }

        /// <summary>
        /// Only progress and completion are copied into the local data; buttons are not
        /// re-evaluated here.
        /// </summary>
        private void OnQuestUpdatedSignalReceived(QuestUpdatedSignal signal)
        {
            if (_questLineId == signal.QuestLineId && _questData.Id == signal.QuestId)
            {
                _borderImage.material = _normalBorderMaterial;
                _questData.Progress = signal.Progress;
                _questData.IsComplete = signal.IsCompleted;
            }
        }

        /// <summary>
        /// The signal carries this node's RectTransform so listeners can bring the node into view.
        /// </summary>
        private void Highlight()
        {
            _signalBus.Fire(new FocusToQuestNodeSignal(GetComponent<RectTransform>()));
            _borderImage.material = _highlightedBorderMaterial;
        }

        /// <summary>
        /// Clears earlier reward entries, builds one entry per reward, then swaps the description
        /// for the rewards panel; the disabled background marks the quest as collected.
        /// </summary>
        private void PopulateRewards(QuestData data)
        {
            _backgroundImage.material = _disabledBackgroundMaterial;

            foreach (ItemCard card in _rewardItemCards)
            {
                _itemCardPool.Despawn(card);
            }
            _rewardItemCards = new List<ItemCard>();

            _rewardCurrencyGameObjects?.ForEach(x => Destroy(x.gameObject));
            _rewardCurrencyGameObjects = new List<GameObject>();

            foreach (var reward in data.Rewards)
            {
                if (reward is CurrencyReward)
                {
                    var currencyReward = reward as CurrencyReward;
                    Currencies currency;
                    var number = 0;

                    // Ticket types carry a trailing number, so "ticket12" yields Currencies.Ticket
                    // with number 12, and a ticket type without trailing digits yields 0.
                    if (currencyReward.CurrencyType.StartsWith("ticket", StringComparison.OrdinalIgnoreCase))
                    {
                        if (!Int32.TryParse(Regex.Match(currencyReward.CurrencyType, @"\d+$").Value, out number))
                        {
                            number = 0;
                        }
                        currency = Currencies.Ticket;
                    }
                    else if (!Enum.TryParse(currencyReward.CurrencyType.ToUpperInvariant(), true, out currency))
                    {
                        continue;
                    }


                    var currencyEntry = _currencyFactory.Create(_assetController.GetCurrencyIcon(currency, number), currencyReward.Amount, default, _rewardsContainer);
                    _rewardCurrencyGameObjects.Add(currencyEntry.gameObject);
                }
                else if (reward is ItemReward)
                {
                    var itemReward = reward as ItemReward;
                    var rewardData = new ItemData()
                    {
                        Id = itemReward.Id,
                        Count = itemReward.Count,
                        Level = itemReward.Level
                    };
                    var itemCard = _itemCardPool.Spawn(new ItemCard.CreationParams(
                        rewardData,
                        _rewardsContainer,
                        isTiled: true,
                        context: ItemCard.CreationParams.ContextType.RewardPanel));
                    _rewardItemCards.Add(itemCard);
                }
            }

            _rewardsPanelGameObject.SetActive(true);
            _descriptionText.gameObject.SetActive(false);
            // The threshold counts every reward in the data, including currency rewards skipped
            // above.
            _rewardsPanelScrollRect.enabled = data.Rewards.Length >= _minNumberOfRewardsForScrollableBehavior;
        }

        /// <summary>
        /// Acts only on quests flagged secret. The menu tile container is hidden while the quest
        /// lies ahead of the active index; for the active, unopened, incomplete quest with
        /// restrictions it is shown only when they pass. Example: active index 2 hides a secret
        /// quest at index 4. Other cases leave it unchanged.
        /// </summary>
        private void SetSecretState(int currentActiveIndex, int index)
        {
            if (_questData.IsSecret == null || !_questData.IsSecret.Value) return;

            if (currentActiveIndex < index)
            {
                _menuTile.Container.gameObject.SetActive(false);
            }
            else if (currentActiveIndex == index && _questData.IsOpen == false && _questData.IsComplete == false &&
                     _questData.Restrictions != null && _questData.Restrictions.Length != 0)
            {
                if (!_missionController.CheckQuestRestrictions(_questData.Restrictions.ToList()))
                {
                    _menuTile.Container.gameObject.SetActive(false);
                }
                else
                {
                    _menuTile.Container.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Example: index 0 in a five-quest line without hidden secrets binds PROGRESS "1" and
        /// TOTAL "5".
        /// </summary>
        private void PopulateHeader(int index)
        {
            var total = GetTotalIndex(_missionController.GetQuestsOfQuestLine(_questLineId));
            _headerText.text = I2.Loc.LocalizationManager.GetTranslation("Interface/QuestLines/Stages")
                .BindLocalizedValues("PROGRESS", (index + 1).ToString())
                .BindLocalizedValues("TOTAL", total);
        }

        private void PopulateDescriptionText(QuestData data)
        {
            _descriptionText.text = I2.Loc.LocalizationManager.GetTranslation($"Quests/Quest/{data.LocalizationId}/Description");
        }

        /// <summary>
        /// Returns "?" when any secret quest is still neither open nor complete, so the line's
        /// length stays hidden; otherwise the quest count.
        /// </summary>
        private string GetTotalIndex(List<QuestData> quests)
        {
            var hasSecrets = false;
            foreach (var quest in quests)
            {
                if (quest.IsSecret != null)
                {
                    if (quest.IsSecret == true && !quest.IsOpen && !quest.IsComplete)
                    {
                        hasSecrets = true;
                        break;
                    }
                }
            }

            return hasSecrets ? "?" : quests.Count.ToString();
        }

        /// <summary>
        /// The background is downloaded only when the ImageUrl term translates to a non-empty
        /// string; new Uri throws on a string that is not a valid URI.
        /// </summary>
        private void PopulateBackgroundImage(QuestData data)
        {
            if (!string.IsNullOrEmpty($"Quests/Quest/{data.LocalizationId}/ImageUrl") &&
                !string.IsNullOrEmpty(I2.Loc.LocalizationManager.GetTranslation($"Quests/Quest/{data.LocalizationId}/ImageUrl")))
            {
                var url = I2.Loc.LocalizationManager.GetTranslation($"Quests/Quest/{data.LocalizationId}/ImageUrl");
                _downloadController.GetImage(new Uri(url), _backgroundImage);
            }
        }

        /// <summary>
        /// Old panels are destroyed and one panel is built per requirement, carrying its position
        /// i; a requirement of neither known type passes null to the panel's Initialize.
        /// </summary>
        private void PopulateRequirements(QuestData data)
        {
            _requirementPanels?.ForEach(x => Destroy(x.gameObject));
            _requirementPanels = new List<RequirementPanel>();

            for (var i = 0; i < data.Requirements.Length; i++)
            {
                var requirement = data.Requirements[i];
                var requirementPanelGameObject = Instantiate(_requirementPrefab, _requirementsContainer);
                // Injection happens before the component is read and initialized so the panel's
                // dependencies are in place.
                _context?.InjectGameObject(requirementPanelGameObject);

                var requirementPanel = requirementPanelGameObject.GetComponent<RequirementPanel>();
                RequirementPanel.IRequirement requirementToManage = null;

                if (requirement is ObjectiveRequirementData)
                {
                    var requirementData = requirement as ObjectiveRequirementData;
                    requirementToManage = new RequirementPanel.ObjectiveRequirement()
                    {
                        Index = i,
                        Objective = requirementData.Objective,
                        ObjectiveLocaId = (int)requirementData.ObjectiveLocaId
                    };
                }
                else if (requirement is ChallengeRequirementData)
                {
                    var requirementData = requirement as ChallengeRequirementData;
                    requirementToManage = new RequirementPanel.ChallengeRequirement()
                    {
                        Index = i,
                        Id = (int)requirementData.ChallengeId,
                        Completed = requirement.IsCompleted
                    };
                }

                requirementPanel.Initialize(requirementToManage, _questLineId, data.Id);
                _requirementPanels.Add(requirementPanel);
            }
        }

        /// <summary>
        /// Applies only to unopened, incomplete quests with restrictions. When they fail, the
        /// description gives way to a panel listing just the failing restrictions and the unlock
        /// controls are hidden; when they pass, the panel is hidden and the description is left as
        /// it is.
        /// </summary>
        private void PopulateRestrictions(QuestData data)
        {
            if (data.IsOpen || data.IsComplete ||
                (data.Restrictions == null || data.Restrictions.Length == 0)) return;

            if (!_missionController.CheckQuestRestrictions(data.Restrictions.ToList()))
            {
                _descriptionText.gameObject.SetActive(false);
                _restrictionsPanel.gameObject.SetActive(true);

                var restrictions = data.Restrictions.Where(x => !_missionController.CheckQuestRestriction(x))
                    .ToList();

                _restrictionsPanel.Initialize(restrictions);
                _unlockButtonGameObject.SetActive(false);
                _readyToUnlockTextGameObject.SetActive(false);
            }
            else
            {
                _restrictionsPanel.gameObject.SetActive(false);
            }
        }
    }
}
