/*
 * Stacks the active children of a RectTransform in one column at x 0 and sets the container's
 * height to their total plus the buffers. LateUpdate reruns the layout when the child count or the
 * last child's hash code has changed. OnEnable clears the cached count to force a pass.
 * NormalizedPositionOfElement divides by the height stored by the last layout.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;


[RequireComponent(typeof(RectTransform))]
public class VerticalContentRescaler : MonoBehaviour {
    private RectTransform rTransform { get { return transform as RectTransform; } }

    private int lastHash;
    private int childCount;
    private float sumHeight;

    public float TopBuffer = 0f;
    public float SpaceBuffer = 0f;
    public float BottomBuffer = 0f;

    public bool invertOrder = false;

    private void OnEnable()
    {
        childCount = -1;
    }

    void LateUpdate() {
        // There can be some delay with showing the GameObjects, so please do childCount != transform.childCount
        if (childCount == transform.childCount && transform.childCount > 1 && lastHash == transform.GetChild(transform.childCount - 1).GetHashCode())
            return;

        // This is also reached every frame while there are fewer than two children.
        UpdateLayout();
    }

    private void UpdateLayout() {
        sumHeight = -TopBuffer;

        var dic = new Dictionary<int, float>();
        //Calculate the height we need
        for (int i = 0; i < transform.childCount; i++) {
            var rect = transform.GetChild(i) as RectTransform;
            if (!rect.gameObject.activeInHierarchy) continue;

            var currentHeight = rect.rect.height;
            // Example: TopBuffer 10, SpaceBuffer 5 and heights 40 and 60 place the children at y
            // -10 and -55. With BottomBuffer 0, sumHeight ends at -125, giving a height of 125.
            dic.Add(i, sumHeight);
            sumHeight -= (currentHeight + SpaceBuffer);
        }
        sumHeight = sumHeight - BottomBuffer - SpaceBuffer;

        var dicCounter = invertOrder ? dic.Count - 1 : 0;
        for (var i = 0; i < dic.Count; i++) {
            ((transform.GetChild(dic.Keys.ElementAt(i))) as RectTransform).anchoredPosition = new Vector2(0, dic.Values.ElementAt(dicCounter));
            dicCounter += invertOrder ? -1 : 1;
        }

        SetHeight(rTransform, -sumHeight);


        childCount = transform.childCount;
        lastHash = (transform.childCount > 0) ? transform.GetChild(transform.childCount - 1).GetHashCode() : -1;
    }

    /// <summary>
    /// An index equal to childCount sums every active child.
    /// </summary>
    public float NormalizedPositionOfElement(int index) {
        if (index < 0)
            return 0;
        if (index > transform.childCount)
            return 1;

        var pos = -TopBuffer;
        for (int i = 0; i < index; i++) {
            var rect = transform.GetChild(i) as RectTransform;
            if (!rect.gameObject.activeInHierarchy) continue;

            var currentHeight = rect.rect.height;
            pos -= (currentHeight + SpaceBuffer);
        }
        return pos / sumHeight;
    }

    public void ForceRebuild()
    {
        UpdateLayout();
    }

    private static void SetHeight(RectTransform trans, float newSize)
    {
        SetSize(trans, new Vector2(trans.rect.size.x, newSize));
    }

    /// <summary>
    /// Resizes around the pivot. With pivot y 0.5, a 20 unit increase moves each vertical edge out
    /// by 10. With pivot y 1, the top stays put.
    /// </summary>
    private static void SetSize(RectTransform trans, Vector2 newSize)
    {
        Vector2 oldSize = trans.rect.size;
        Vector2 deltaSize = newSize - oldSize;
        trans.offsetMin = trans.offsetMin - new Vector2(deltaSize.x * trans.pivot.x, deltaSize.y * trans.pivot.y);
        trans.offsetMax = trans.offsetMax + new Vector2(deltaSize.x * (1f - trans.pivot.x), deltaSize.y * (1f - trans.pivot.y));
    }
}
