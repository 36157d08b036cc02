/*
 * Stacks the active MenuTile children vertically from the top and resizes its own RectTransform to
 * fit them. LateUpdate reruns the layout only when the child count or the hash of the last child
 * changes, and OnEnable forces a pass by setting childCount to -1. Heights build up as negative
 * offsets: each tile's anchored y is the running total before it, and the final total, negated,
 * becomes the container height.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class MenuTileContentFitter : MonoBehaviour
{
    private int lastHash = 0;
    private int childCount = 0;

    private RectTransform rTransform
    {
        get { return transform as RectTransform; }
    }

    void OnEnable()
    {
        childCount = -1;
    }

    void LateUpdate()
    {
        // Skips only when there are at least two children and both the count and the last child's
        // hash match the previous pass; with zero or one child the layout runs every frame.
        if (childCount == transform.childCount && transform.childCount > 1 && lastHash == transform.GetChild(transform.childCount - 1).GetHashCode()) return;

        UpdateLayout();
    }

    private float sumHeight = 0;
    public float TopBuffer;
    public float LeftBuffer;
    public float RightBuffer;
    public float BottomBuffer;
    public float SpaceBufferLeftRight;
    public float SpaceBufferTopBottom;

    private void UpdateLayout()
    {
        // Positions run downward, so sumHeight starts at minus the top buffer and keeps
        // decreasing.
        sumHeight = -TopBuffer;
        Dictionary<int, float> childSumHeight = new Dictionary<int, float>();

        for (int i = 0; i < transform.childCount; i++)
        {
            RectTransform child = rTransform.GetChild(i) as RectTransform;
            if (!child.gameObject.activeInHierarchy)
                continue;

            if (child.gameObject.GetComponent<MenuTile>() == null)
            {
                continue;
            }


            var childHeight = child.rect.height;

            // Example: TopBuffer 10, spacing 5 and tiles 100 and 80 high give offsets -10 and
            // -115, and sumHeight reaches -200 before the bottom buffer.
            childSumHeight.Add(i, sumHeight);

            sumHeight -= childHeight + SpaceBufferTopBottom;
        }

        // Spacing is subtracted once more here, so the gap below the last tile is BottomBuffer
        // plus one spacing; with BottomBuffer 10 the example ends at -215, giving a height of 215.
        sumHeight -= BottomBuffer + SpaceBufferTopBottom;

        SetHeight(rTransform, -sumHeight);


        int positionIndex = 0;
        for (int i = 0; i < childSumHeight.Count; i++)
        {
            RectTransform child = rTransform.GetChild(childSumHeight.Keys.ElementAt(i)) as RectTransform;
            if (child == null)
            {
                continue;
            }

            // The first loop adds keys in order, so the value at positionIndex lines up with the
            // key at i.
            child.anchoredPosition = new Vector2(0, childSumHeight.Values.ElementAt(positionIndex));
            child.anchorMin = Vector2.zero;
            child.anchorMax = Vector2.one;
            positionIndex++;
        }

        childCount = transform.childCount;

        // Stored so LateUpdate can notice a replaced last child even when the count has not
        // changed.
        lastHash = transform.childCount > 0 ? transform.GetChild(transform.childCount - 1).GetHashCode() : -1;
    }

    public void ForceRebuild()
    {
        UpdateLayout();
    }

    private static void SetHeight(RectTransform trans, float newSize)
    {
        SetSize(trans, new Vector2(trans.rect.size.x, newSize));
    }

    private static void SetSize(RectTransform trans, Vector2 newSize)
    {
        Vector2 oldSize = trans.rect.size;
        Vector2 deltaSize = newSize - oldSize;
        // Resizes around the pivot: with pivot y at 1 the whole height change goes to the bottom
        // edge and the top edge stays put.
        trans.offsetMin = trans.offsetMin - new Vector2(deltaSize.x * trans.pivot.x, deltaSize.y * trans.pivot.y);
        trans.offsetMax = trans.offsetMax + new Vector2(deltaSize.x * (1f - trans.pivot.x), deltaSize.y * (1f - trans.pivot.y));
    }
}
