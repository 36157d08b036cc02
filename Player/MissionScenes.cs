using CaldaNex.UI;
using CaldaNex.UI.Button;
using CaldaNex.View.Challenges;
using CaldaNex.View.Missions;
using CaldaNex.View.QuestLine;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Player.SceneTable;

namespace Player
{
    /// <summary>
    /// What the editor's mission scenes hold beyond blank placeholders: the buttons the inspector wired to
    /// the Dailies and Challenges views, and in QuestLines the two tile lists (quest lines, and the quests
    /// of one line), each a MenuTileManager sharing its setup asset with the view, with the tiles' buttons.
    /// </summary>
    internal static class MissionScenes
    {
        /// <summary>
        /// The progression reward's collect button; the auto-complete button and its confirmation, hidden
        /// until shown, whose confirm completes the selected task and closes it.
        /// </summary>
        public static void Dailies(DailiesView view)
        {
            GameObject collect = Wire(view.gameObject, "_collectRewardButton", view.CollectDailiesReward);
            // Its ButtonMeta, which the view makes uninteractable once the reward is collected; the label is its text.
            var meta = collect.AddComponent<ButtonMeta>();
            GameObject label = Child(collect, "_collectRewardLabel", typeof(TextMeshProUGUI), typeof(Localize));
            Set(meta, "_button", collect.GetComponent<Button>());
            Set(meta, "_backgroundImage", collect.GetComponent<Image>());
            Set(meta, "_rectTransform", collect.transform);
            Set(meta, "_isWithText", true);
            Set(meta, "_text", label.GetComponent<TextMeshProUGUI>());
            Set(view, "_collectRewardLabel", label.GetComponent<Localize>());
            Set(view, "_collectRewardButton", collect.transform);
            Set(view, "_autoCompleteButtonRectTransform", Wire(view.gameObject, "_autoCompleteButtonRectTransform", view.ShowAutoCompletePopup).transform);
            GameObject popup = Child(view.gameObject, "_autoCompleteRectTransform");
            Set(view, "_autoCompleteCostLabel", Child(popup, "_autoCompleteCostLabel", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
            Wire(popup, "Confirm", view.AutoCompleteCurrent).GetComponent<Button>().onClick.AddListener(() => popup.SetActive(false));
            Wire(popup, "Cancel", () => popup.SetActive(false));
            Child(popup, "DoNotShowAgain", typeof(Toggle)).GetComponent<Toggle>().onValueChanged.AddListener(view.SetDoNotShowAutoCompleteConfirm);
            popup.SetActive(false);
            Set(view, "_autoCompleteRectTransform", popup.transform);
        }

        /// <summary>The detail card's accept button accepts the shown challenge.</summary>
        public static void Challenges(ChallengesView view)
        {
            var card = Child(view.gameObject, "_detailedCard", typeof(ChallengeCard)).GetComponent<ChallengeCard>();
            Set(card, "_acceptChallengeButton", Wire(card.gameObject, "_acceptChallengeButton", view.AcceptChallenge).GetComponent<Button>());
            Set(view, "_detailedCard", card);
        }

        public static void QuestLines(QuestLinesView view)
        {
            GameObject questNode = SceneTable.Prefab("QuestNode", typeof(MenuTile), typeof(QuestNode));
            var quest = questNode.GetComponent<QuestNode>();
            Set(quest, "_requirementPrefab", SceneTable.Prefab("RequirementPanel", typeof(RequirementPanel)));
            Press(questNode, "_unlockButtonGameObject", quest.OnUnlockButtonClicked);
            Press(questNode, "_collectButtonGameObject", quest.OnCollectButtonClicked);
            Press(questNode, "_goButtonGameObject", quest.OnGoButtonClicked);
            GameObject lineNode = SceneTable.Prefab("QuestLineNode", typeof(MenuTile), typeof(QuestLineNode));
            var line = lineNode.GetComponent<QuestLineNode>();
            Press(lineNode, "_joinButtonGameObject", line.OnJoinButtonClicked);
            Press(lineNode, "_viewButtonGameObject", line.OnViewButtonClicked);
            TileList(view, "QuestLines", lineNode);
            TileList(view, "Quests", questNode);
            Wire(view.transform.Find("QuestsContainer").gameObject, "Back", view.OnQuestPanelBackButtonClicked);
            Set(view, "_tagButtonPrefab", SceneTable.Prefab("QuestlineTagButton", typeof(QuestlineTagButton)));
        }

        /// <summary>Makes a tile prefab's button object (a blank placeholder) a Button calling the tile's method.</summary>
        private static void Press(GameObject prefab, string button, UnityAction click)
        {
            prefab.transform.Find(button).gameObject.AddComponent<Button>().onClick.AddListener(click);
        }

        /// <summary>A container with a scroll list whose MenuTileManager builds tiles of one prefab, one tile a row.</summary>
        private static void TileList(QuestLinesView view, string name, GameObject tile)
        {
            Set(tile.GetComponent<MenuTile>(), "_size", MenuTile.ESize.Fill_100);
            var setup = ScriptableObject.CreateInstance<MenuTileSetup>();
            setup.name = name + "Tiles";
            setup.dynamicTiles = new[] { new MenuTileSetup.DynamicTiles { Tile = tile } };

            GameObject container = Child(view.gameObject, name + "Container");
            GameObject list = Child(container, name + "List", typeof(ScrollRect), typeof(MenuTileManager));
            var scroll = list.GetComponent<ScrollRect>();
            scroll.viewport = (RectTransform)Child(list, "Viewport").transform;
            scroll.content = (RectTransform)Child(scroll.viewport.gameObject, "Content").transform;
            var manager = list.GetComponent<MenuTileManager>();
            Set(manager, "_setup", setup);
            Set(manager, "_overrideAutoPopulateOnAwake", true);
            Set(manager, "_scroll", scroll);
            Set(manager, "_contentParent", scroll.content);
            Set(manager, "_containerPrefab", SceneTable.Prefab("MenuTileContainer", typeof(MenuTileContainer)).GetComponent<MenuTileContainer>());

            string tab = name == "Quests" ? "_quests" : "_questLines";
            Set(view, tab + "TileSetup", setup);
            Set(view, tab + "TileManager", manager);
            Set(view, tab + "ContainerGameObject", container);
            container.SetActive(name != "Quests");
        }
    }
}
