/*
 * ScriptableObject listing fixed tile prefabs and dynamic entries that pair a prefab with a copy
 * count; MenuTileManager.Import reads both.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Setup_MenuTile", menuName = "CaldaNex/Ui/MenuTileSetup", order = 1)]
public class MenuTileSetup : ScriptableObject, System.ICloneable
{
    public GameObject[] Tiles;
    [SerializeField]
    public DynamicTiles[] dynamicTiles;
    [System.Serializable]
    public class DynamicTiles : System.ICloneable
    {
        public GameObject Tile;
        public int amount;

        public object Clone()
        {
            return new DynamicTiles
            {
                amount = this.amount,
                Tile = this.Tile
            };
        }
    }

    public object Clone()
    {
        // Instantiate copies the asset, then dynamicTiles is rebuilt from cloned entries so the
        // clone's entries are separate objects from the original's.
        var tilesToReturn = Instantiate(this);

        if (dynamicTiles != null)
        {

            tilesToReturn.dynamicTiles = new DynamicTiles[dynamicTiles.Length];
            for (int i = 0; i < dynamicTiles.Length; i++)
            {

                tilesToReturn.dynamicTiles[i] = (DynamicTiles)this.dynamicTiles[i].Clone();
            }
        }

        return tilesToReturn;
    }
}
