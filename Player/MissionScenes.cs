using CaldaNex.UI;
using CaldaNex.View.QuestLine;
using UnityEngine;
using UnityEngine.UI;
using static Player.SceneTable;

namespace Player
{
    /// <summary>
    /// What the editor's QuestLines scene holds beyond blank placeholders: the two tile lists (quest
    /// lines, and the quests of one line), each a MenuTileManager sharing its setup asset with the view.
    /// </summary>
    internal static class MissionScenes
    {
        public static void QuestLines(QuestLinesView view)
        {
            GameObject questNode = SceneTable.Prefab("QuestNode", typeof(MenuTile), typeof(QuestNode));
            Set(questNode.GetComponent<QuestNode>(), "_requirementPrefab", SceneTable.Prefab("RequirementPanel", typeof(RequirementPanel)));
            TileList(view, "QuestLines", SceneTable.Prefab("QuestLineNode", typeof(MenuTile), typeof(QuestLineNode)));
            TileList(view, "Quests", questNode);
            Set(view, "_tagButtonPrefab", SceneTable.Prefab("QuestlineTagButton", typeof(QuestlineTagButton)));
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
