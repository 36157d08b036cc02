/*
 * Holds tiles whose size percentages add up to at most 100 and reparents each accepted tile under
 * itself.
 */
using UnityEngine;
using UnityEngine.UI;
using static MenuTile;

public class MenuTileContainer : MonoBehaviour
{
    [SerializeField]
    private RectTransform _layout;

    private int _capacity;

    public bool TryAddTile(MenuTile tile)
    {
        if (!HasCapacity(_capacity, tile.Size))
        {
            return false;
        }

        tile.transform.SetParent(transform);
        tile.transform.localScale = Vector3.one;
        // Example: after a Fill_66 tile, _capacity is 66; a Fill_33 fits, giving 99, but a Fill_50
        // would give 116 and is refused.
        _capacity += (int)tile.Size;
        tile.Container = this;
        return true;
    }

    private static bool HasCapacity(int capacity, ESize size)
    {
        return (capacity + (int)size) <= 100;
    }
}
