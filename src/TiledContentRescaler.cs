/*
 * Lays out the active children of a RectTransform in a grid with a set number of columns per row,
 * top to bottom, and resizes the container to the height they need. LateUpdate reruns the layout
 * when the child count or the last child's hash code has changed. OnEnable clears the cached count
 * to force a pass. NormalizedPositionOfElement divides by the total height stored by the last
 * layout.
 */
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Extensions.Foriero;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class TiledContentRescaler : MonoBehaviour {
    private RectTransform rTransform { get { return transform as RectTransform; } }

    private int lastHash;
    private int childCount;
    private float sumHeight;

    public float TopBuffer = 0f;
    public float SpaceBuffer = 0f;
    public float SpaceBufferBottom = 0f;
    public float BottomBuffer = 0f;

    public bool overrideWidth;
    [ShowIf("overrideWidth")]
    public int itemWidth;

    public int columns;
    public bool invertOrder = false;

    private void OnEnable()
    {
        childCount = -1;
    }

    void LateUpdate() {
        // There can be some delay with showing the GameObjects, so please do childCount != transform.childCount
        if (childCount == transform.childCount && transform.childCount > 1 && lastHash == transform.GetChild(transform.childCount - 1).GetHashCode())
            return;

        // This is also reached every frame while there are fewer than two children, because the
        // skip test needs childCount > 1.
        UpdateLayout();
    }

    private void UpdateLayout() {
        // Positions grow more negative going down. sumHeight starts at minus TopBuffer, and each
        // closed row subtracts its height plus SpaceBuffer and SpaceBufferBottom.
        sumHeight = -TopBuffer;
        float sumWidth = 0;

        var dic = new Dictionary<int, Vector2>();
        int columnCount = 0;
        float lastHeight = 0;

        //Calculate the height we need
        for (int i = 0; i < transform.childCount; i++)
        {
            RectTransform rect = transform.GetChild(i) as RectTransform;
            if (!rect.gameObject.activeInHierarchy) continue;

            var height = rect.GetHeight();
            lastHeight = height;

            dic.Add(i, new Vector2(sumWidth, sumHeight));
            if (overrideWidth)
            {
                sumWidth = sumWidth + itemWidth + SpaceBuffer;
            }
            else
            {
                sumWidth = sumWidth + rect.GetWidth() + SpaceBuffer;
            }
            columnCount++;
            // Example with columns 2, width 100 and SpaceBuffer 10: items land at x 0 and 110, and
            // the third wraps to x 0. A row steps down by the height of the item that closes it,
            // not by the tallest item.
            if (columnCount >= columns)
            {
                sumWidth = 0;
                columnCount = 0;
                sumHeight = sumHeight - height - SpaceBuffer - SpaceBufferBottom;
            }
        }
        // A partly filled last row advances by the height of its last item, like a closed row.
        if (columnCount > 0)
        {
            sumHeight = sumHeight - lastHeight - SpaceBuffer - SpaceBufferBottom;
        }
        sumHeight = sumHeight - BottomBuffer - SpaceBuffer - SpaceBufferBottom;

        // invertOrder hands out the computed slots back to front, so the first active child takes
        // the last slot.
        var dicCounter = invertOrder ? dic.Count - 1 : 0;
        for (var i = 0; i < dic.Count; i++)
        {
            ((transform.GetChild(dic.Keys.ElementAt(i))) as RectTransform).anchoredPosition = dic.Values.ElementAt(dicCounter);
            dicCounter += invertOrder ? -1 : 1;
        }

        rTransform.SetHeight(-sumHeight);


        childCount = transform.childCount;
        lastHash = (transform.childCount > 0) ? transform.GetChild(transform.childCount - 1).GetHashCode() : -1;
    }

    public float NormalizedPositionOfElement(int index) {
        if (index < 0)
            return 0;
        if (index > transform.childCount)
            return 1;

        var pos = -TopBuffer;
        for (int i = 0; i < index; i++) {
            RectTransform rect = transform.GetChild(i) as RectTransform;
            if (!rect.gameObject.activeInHierarchy) continue;

            var currentHeight = rect.GetHeight();
            pos -= currentHeight + SpaceBuffer + SpaceBufferBottom;
        }
        return pos / sumHeight;
    }

    public void ForceRebuild()
    {
        UpdateLayout();
    }
}
