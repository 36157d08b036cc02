/*
 * Screen that switches between a tiled list of quest lines and the tiled quests of a single quest
 * line. OnLoad subscribes to the mission controller's quest-lines event and three signals,
 * requests the quest lines, and may cache a quest-line id. When quest lines arrive, tiles are
 * built, and tag buttons are rebuilt with "MAIN" clicked, which re-filters the tiles. The cached
 * details request is then fired once, followed by a tutorial hook signal.
 * ShowQuestLineDetailsSignal, from nodes or from the cached id, switches to the quests panel, and
 * the back button rebuilds the quest-line panel. OnDispose removes every subscription OnLoad adds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Data;
using CaldaNex.Data.FTUE;
using CaldaNex.Data.Missions;
using CaldaNex.Interfaces;
using CaldaNex.UI;
using I2.Loc;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex.View.QuestLine
{
    public class QuestLinesView : BaseView
    {
        [SerializeField, TabGroup("Quest Lines")] private MenuTileSetup _questLinesTileSetup;
        [SerializeField, TabGroup("Quest Lines")] private MenuTileManager _questLinesTileManager;
        [SerializeField, TabGroup("Quest Lines")] private GameObject _questLinesContainerGameObject;
        [SerializeField, TabGroup("Quest Lines")] private RectTransform _tagButtonsContainerRectTransform;
        [SerializeField, TabGroup("Quest Lines")] private GameObject _tagButtonPrefab;
        [SerializeField, TabGroup("Quest Lines")] private ContainerScreenAligner _questLinesContainerScreenAligner;

        [SerializeField, TabGroup("Quests")] private MenuTileSetup _questsTileSetup;
        [SerializeField, TabGroup("Quests")] private MenuTileManager _questsTileManager;
        [SerializeField, TabGroup("Quests")] private GameObject _questsContainerGameObject;
        [SerializeField, TabGroup("Quests")] private RectTransform _questsHeadlineContainerRectTransform;
        [SerializeField, TabGroup("Quests")] private TextMeshProUGUI _questsHeadlineName;
        [SerializeField, TabGroup("Quests")] private ContainerScreenAligner _questsContainerScreenAligner;
        
        [SerializeField, TabGroup("Tutorial")] private RectTransform _questTutorialHighlightRectTransform;

        private SignalBus _signalBus;
        private IMissionController _missionController;
        private IAssetController _assetController;
        private IFTUEController _ftueController;

        /// <summary>
        /// Distinct tags across the current quest lines, rebuilt by PopulateTags.
        /// </summary>
        private List<string> _tags;
        private List<QuestlineTagButton> _questLineTagButtons;
        /// <summary>
        /// One list, created in Construct and passed to both tile managers' Initialize. The
        /// tutorial highlight reads its first element right after quest-line setup.
        /// </summary>
        private List<MenuTile> _menuTiles;
        /// <summary>
        /// Quest-line id passed to OnLoad. It is consumed by the first quest-lines event and then
        /// cleared, so the details panel opens only once.
        /// </summary>
        private int? _cachedQuestLineIdToShowDetails;

        [Inject]
        private void Construct(
            SignalBus signalBus,
            IMissionController missionController,
            IAssetController assetController,
            IFTUEController ftueController)
        {
            _signalBus = signalBus;
            _missionController = missionController;
            _ftueController = ftueController;
            _assetController = assetController;
            _menuTiles = new List<MenuTile>();
        }

        /// <summary>
        /// Subscriptions added here must stay matched with the removals in OnDispose. Each extra
        /// OnLoad without a dispose would register the handlers again.
        /// </summary>
        protected override void OnLoad(params object[] parameters)
        {
            base.OnLoad();
            
            _questLineTagButtons = new List<QuestlineTagButton>();
            _missionController.OnQuestLinesReceived += MissionController_OnQuestLinesReceived;
            _signalBus.Subscribe<ShowQuestLineDetailsSignal>(OnShowQuestLineDetailsSignalReceived);
            _signalBus.Subscribe<FocusToQuestNodeSignal>(OnFocusToQuestNodeSignalReceived);
            _signalBus.Subscribe<FocusToQuestLineNodeSignal>(OnFocusToQuestLineNodeSignalReceived);

            // Results come back through MissionController_OnQuestLinesReceived, not as a return
            // value.
            _missionController.GetQuestLines();

            // Only a single int parameter is treated as a quest-line id to open. Any other shape
            // of parameters is ignored.
            if (parameters != null && parameters.Length == 1)
            {
                if (parameters[0] is int questLineIdToShowDetails)
                {
                    _cachedQuestLineIdToShowDetails = questLineIdToShowDetails;
                }
            }
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            
            _missionController.OnQuestLinesReceived -= MissionController_OnQuestLinesReceived;
            _signalBus.Unsubscribe<ShowQuestLineDetailsSignal>(OnShowQuestLineDetailsSignalReceived);
            _signalBus.Unsubscribe<FocusToQuestNodeSignal>(OnFocusToQuestNodeSignalReceived);
            _signalBus.Unsubscribe<FocusToQuestLineNodeSignal>(OnFocusToQuestLineNodeSignalReceived);
            _questLinesContainerScreenAligner.Dispose();
            _questsContainerScreenAligner.Dispose();
        }

        /// <summary>
        /// Sets the first dynamic tile amount on the quest-line tile setup back to 0. The Unity
        /// truthiness check skips this when the setup object is already destroyed.
        /// </summary>
        private void OnDestroy()
        {
            if (_questLinesTileSetup)
            {
                _questLinesTileSetup.dynamicTiles[0].amount = 0;
            }
        }

        /// <summary>
        /// Rebuilds from the controller's current QuestLines rather than from any filtered subset.
        /// PopulateTags then re-clicks "MAIN", so the list ends up filtered by that tag again when
        /// it exists.
        /// </summary>
        public void OnQuestPanelBackButtonClicked()
        {
            _questsTileManager.Clear();

            SetupQuestLines(_missionController.QuestLines);
            PopulateTags(_missionController.QuestLines);

            ShowQuestLines();
        }

        /// <summary>
        /// Called by a tag button before it marks itself selected. Only the other buttons are
        /// unselected here, then the quest-line tiles are cleared and rebuilt for the tag.
        /// </summary>
        public void OnTagButtonClicked(string tag)
        {
            foreach (QuestlineTagButton tagButton in _questLineTagButtons)
            {
                if (tagButton.Tag != tag)
                {
                    tagButton.ChangeToUnselected();
                }
            }

            _questLinesTileManager.Clear();

            FilterQuestLinesByTag(tag);
        }

        private void MissionController_OnQuestLinesReceived(object sender, List<QuestLineData> questLines)
        {
            SetupQuestLines(questLines);
            PopulateTags(questLines);

            // Fired after SetupQuestLines and PopulateTags, so the details switch happens after
            // the quest-line tiles are built.
            if (_cachedQuestLineIdToShowDetails.HasValue)
            {
                _signalBus.Fire(new ShowQuestLineDetailsSignal(_cachedQuestLineIdToShowDetails.Value));
                _cachedQuestLineIdToShowDetails = null;
            }
            
            _signalBus.Fire(new Data.FTUE.TutorialSignal(TutorialHooks.QuestLines_Loaded));
        }
        
        /// <summary>
        /// Looks up the quest line by id in the controller's list, clears the quest-line tiles,
        /// sets the headline title, and builds one quest tile per quest before showing the quests
        /// panel.
        /// </summary>
        private void OnShowQuestLineDetailsSignalReceived(ShowQuestLineDetailsSignal signal)
        {
            _questLinesTileManager.Clear();

            QuestLineData transportedQuestLine =
                _missionController.QuestLines.FirstOrDefault(x => x.Id == signal.QuestLineId);
            _questsHeadlineName.text = LocalizationManager.GetTranslation($"Quests/QuestLine/{transportedQuestLine.LocalizationId}/Title");
            StartCoroutine(DelayedConfigureHeadlineSize());
            SetupQuests(_missionController.GetQuestsOfQuestLine(signal.QuestLineId), transportedQuestLine);

            ShowQuests();
        }

        /// <summary>
        /// Yields two frames and only then forces an immediate layout rebuild of the headline
        /// container.
        /// </summary>
        public IEnumerator DelayedConfigureHeadlineSize()
        {
            yield return null;
            yield return null;
            LayoutRebuilder.ForceRebuildLayoutImmediate(_questsHeadlineContainerRectTransform);
            
        }

        private void OnFocusToQuestNodeSignalReceived(FocusToQuestNodeSignal signal)
        {
            FocusToQuestNode(signal.RectTransform);
        }

        private void OnFocusToQuestLineNodeSignalReceived(FocusToQuestLineNodeSignal signal)
        {
            FocusToQuestLineNode(signal.RectTransform);
        }

        /// <summary>
        /// The tile amount is set before Initialize, so the manager generates one tile per quest
        /// line. The decorator then pairs tile i with questLines[i].
        /// </summary>
        private void SetupQuestLines(List<QuestLineData> questLines)
        {
            _questLinesTileSetup.dynamicTiles[0].amount = questLines.Count;
            
            _questLinesTileManager.Initialize(new QuestLineNodeDecorator(questLines), _menuTiles);
            
            if (_ftueController.TutorialIsInProgress)
            {
                // With no tiles the list is empty, rect stays null and the tutorial highlight is
                // left where it was.
                var rect = _menuTiles.FirstOrDefault()?.transform as RectTransform;
                if (rect)
                {
                    // Re-parents the tutorial highlight onto the first tile and stretches it over
                    // the tile with its anchors set to the full rect.
                    _questTutorialHighlightRectTransform.SetParent(rect);
                    _questTutorialHighlightRectTransform.localScale = Vector3.one;
                    _questTutorialHighlightRectTransform.anchorMin = Vector2.zero;
                    _questTutorialHighlightRectTransform.anchorMax = Vector2.one;
                    _questTutorialHighlightRectTransform.offsetMin = Vector2.zero;
                    _questTutorialHighlightRectTransform.offsetMax = Vector2.one;
                }
            }
        }

        /// <summary>
        /// Passes the owning quest line along, so each quest node receives its Id and CurrentIndex.
        /// </summary>
        private void SetupQuests(List<QuestData> quests, QuestLineData questLine)
        {
            _questsTileSetup.dynamicTiles[0].amount = quests.Count;
            _questsTileManager.Initialize(new QuestNodeDecorator(quests, questLine), _menuTiles);
        }
        
        private void ShowQuestLines()
        {
            _questLinesContainerGameObject.SetActive(true);
            _questsContainerGameObject.SetActive(false);
        }

        private void ShowQuests()
        {
            _questsContainerGameObject.SetActive(true);
            _questLinesContainerGameObject.SetActive(false);
        }

        /// <summary>
        /// Rebuilds the tag buttons from scratch. Distinct keeps the first-seen order: lines tagged
        /// [MAIN, EVENT] and [EVENT] give buttons MAIN, EVENT. "MAIN" is then clicked, matched
        /// case-insensitively. If no tag matches, no button is selected and the tiles remain the
        /// unfiltered set.
        /// </summary>
        private void PopulateTags(List<QuestLineData> questLines)
        {
            _questLineTagButtons = new List<QuestlineTagButton>();
            _tagButtonsContainerRectTransform.DestroyChildren();

            _tags = new List<string>();
            foreach (QuestLineData questLine in questLines)
            {
                if (questLine.Tags != null)
                {
                    _tags.AddRange(questLine.Tags);
                }
            }

            _tags = _tags.Distinct().ToList();

            foreach (var tag in _tags)
            {
                var questLineTagButton = Instantiate(_tagButtonPrefab, _tagButtonsContainerRectTransform).GetComponent<QuestlineTagButton>();
                questLineTagButton.Initialize(_assetController, this, tag);
                _questLineTagButtons.Add(questLineTagButton);
            }

            
            // Click "MAIN" button.
            foreach (var tagButton in _questLineTagButtons)
            {
                if (tagButton.Tag.Equals("MAIN", StringComparison.OrdinalIgnoreCase))
                {
                    tagButton.OnButtonClicked();
                }
            }
        }

        /// <summary>
        /// Matches tags exactly and case-sensitively. Quest lines with null Tags are never
        /// included.
        /// </summary>
        private void FilterQuestLinesByTag(string tag)
        {
            var questLinesByTag = new List<QuestLineData>();
            foreach (QuestLineData data in _missionController.QuestLines)
            {
                if (data.Tags != null)
                {
                    if (data.Tags.Any(x => x == tag))
                    {
                        questLinesByTag.Add(data);
                    }
                }
            }

            SetupQuestLines(questLinesByTag);
        }

        private void FocusToQuestLineNode(RectTransform questLineNodeRectTransform)
        {
            _questLinesContainerScreenAligner.AlignHorizontalTween(questLineNodeRectTransform);
        }

        private void FocusToQuestNode(RectTransform questNodeRectTransform)
        {
            _questsContainerScreenAligner.AlignHorizontalTween(questNodeRectTransform);
        }
        
        /// <summary>
        /// Binds quest-line data to generated tiles by position. Tiles without a QuestLineNode are
        /// skipped but still use up their index.
        /// </summary>
        private class QuestLineNodeDecorator : IUseGeneratedTiles
        {
            private readonly List<QuestLineData> _questLines;
            
            public QuestLineNodeDecorator(List<QuestLineData> questLines)
            {
                _questLines = questLines;
            }
            
            public void UseTiles(List<MenuTile> tiles)
            {
                for (var i = 0; i < tiles.Count; i++)
                {
                    var tile = tiles[i];
                    var questLineNode = tile.gameObject.GetComponent<QuestLineNode>();

                    if (questLineNode != null)
                    {
                        questLineNode.Initialize(_questLines[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Binds quests to generated tiles by position. Each QuestNode gets its tile, quest, index
        /// i, and the quest line's Id and CurrentIndex.
        /// </summary>
        private class QuestNodeDecorator : IUseGeneratedTiles
        {
            private readonly List<QuestData> _quests;
            private readonly QuestLineData _questLine;

            public QuestNodeDecorator(List<QuestData> quests, QuestLineData questLine)
            {
                _quests = quests;
                _questLine = questLine;
            }
            
            public void UseTiles(List<MenuTile> tiles)
            {
                for (var i = 0; i < tiles.Count; i++)
                {
                    var tile = tiles[i];
                    var questNode = tile.gameObject.GetComponent<QuestNode>();

                    if (questNode != null)
                    {
                        questNode.Initialize(tile, _quests[i], i, _questLine.Id, _questLine.CurrentIndex);
                    }
                }
            }
        }
    }
}
