using System.Collections.Generic;
using CaldaNex.View.Equipment;
using CaldaNex.View.Formation;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The scene MonoBehaviours the game's scenes hold by themselves, placed where their
    /// code shows their scene: the board's tile effects, the Source scene's crane and the collection
    /// panels' content rescalers.
    /// </summary>
    public static partial class SceneTable
    {
        /// <summary>
        /// The particle effect under each attacker tile of the formation board, which FormationGrid
        /// recolours when the grid puts an obstacle on that tile. Its colours are blank.
        /// </summary>
        private static void TileEffects(List<Tile> tiles)
        {
            foreach (Tile tile in tiles)
            {
                var go = new GameObject("TileEffects", typeof(ParticleSystem));
                go.transform.SetParent(tile.transform, false);
                go.SetActive(false);
                go.AddComponent<FormationScreen_TileEffects_Helper>().effectParticleSystem = go.GetComponent<ParticleSystem>();
                go.SetActive(true);
            }
        }

        /// <summary>The Source scene's crane, its animator driven by the "CraneMovement" float.</summary>
        private static void SourceCrane(GameObject parent)
        {
            var go = new GameObject("Crane", typeof(Animator));
            go.transform.SetParent(parent.transform, false);
            go.SetActive(false);
            go.AddComponent<SourceScene_CraneController>().anim = go.GetComponent<Animator>();
            go.SetActive(true);
        }

        /// <summary>
        /// A collection panel's list and tiled contents, each carrying the rescaler that lays out the
        /// item cards the panel puts in it.
        /// </summary>
        private static void CollectionContents(CollectionItemPanel panel)
        {
            var list = Child(panel.gameObject, "_inventoryContent", typeof(VerticalContentRescaler));
            Set(panel, "_inventoryContent", list.transform);
            Set(panel, "_inventoryContentRescaler", list.GetComponent<VerticalContentRescaler>());
            var tiled = Child(panel.gameObject, "_inventoryContentTiled", typeof(TiledContentRescaler));
            Set(panel, "_inventoryContentTiled", tiled.transform);
            Set(panel, "_inventoryContentTiledRescaler", tiled.GetComponent<TiledContentRescaler>());
        }
    }
}
