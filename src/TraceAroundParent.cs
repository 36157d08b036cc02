/*
 * Moves a UI element from corner to corner of its parent in the order TopLeft, TopRight,
 * BottomRight, BottomLeft. Each step re-anchors the element to the next corner while keeping its
 * world position. It then lerps anchoredPosition from that offset to zero, with speed setting how
 * fast timer rises from 0 past 1.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class TraceAroundParent : MonoBehaviour
{
    [SerializeField] private float speed = 10;

    private RectTransform rectTransform;
    private Vector2 lastCorner;
    private float timer;
    private bool blocker;

    private Corner _corner;


    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        SetTarget(_corner);
        // Starting above 1 makes the first LateUpdate pick the next corner at once.
        timer = 2;
    }

    private void SetTarget(Corner corner)
    {
        _corner = corner;
        // Anchoring to the target corner while restoring the world position makes anchoredPosition
        // the old place's offset from the new corner.
        Vector3 worldPosition = rectTransform.position;
        rectTransform.anchorMin = rectTransform.anchorMax = GetAnchorCorner(corner);
        rectTransform.position = worldPosition;
    }

    private static Vector2 GetAnchorCorner(Corner corner)
    {
        switch (corner)
        {
            case Corner.TopLeft:
                return Vector2.up;
            case Corner.TopRight:
                return Vector2.one;
            case Corner.BottomRight:
                return Vector2.right;
            case Corner.BottomLeft:
                return Vector2.zero;
        }

        return Vector2.up;
    }

    private void LateUpdate()
    {
        // A switch spans two frames: one frame re-anchors and sets blocker, and the next reads the
        // new offset as the lerp start.
        if (timer > 1)
        {
            if (!blocker)
            {
                // Adding 1 to the corner value steps through the enum order, and BottomLeft wraps
                // back to TopLeft.
                SetTarget(_corner == Corner.BottomLeft ? Corner.TopLeft : (Corner)(((int)_corner) + 1));
                blocker = true;
                return;
            }
            if (rectTransform.anchoredPosition != Vector2.zero)
            {
                lastCorner = rectTransform.anchoredPosition;
                timer = 0;
                blocker = false;
            }
            return;
        }
        timer = timer + Time.deltaTime * speed;
        rectTransform.anchoredPosition = Vector2.Lerp(lastCorner, Vector2.zero, timer);
    }

    public enum Corner
    {
        TopLeft = 0,
        TopRight = 1,
        BottomRight = 2,
        BottomLeft = 3
    }
}
