/*
 * Spins the target around its vertical axis as the first touch or the left mouse button drags
 * sideways. Pressed records the start position, and each Rotate call turns by the horizontal delta
 * times speed and deltaTime. Disabling the component restores the rotation saved in Awake.
 */
using UnityEngine;

public class TouchRotation : MonoBehaviour
{
    public Transform target;
    private Vector2 previousPosition = Vector2.zero;
    public float speed = 0;
    Quaternion defaultRotation;

    public void Awake()
    {
        defaultRotation = target.localRotation;
    }

    public void OnDisable()
    {
         target.localRotation = defaultRotation;
    }

    bool isHolding = false;
    public void Pressed()
    {
        if (Input.touchCount > 0)
        {
            previousPosition = Input.GetTouch(0).position;
        }
        else if (Input.GetMouseButton(0))
        {
            previousPosition = Input.mousePosition;
        }
    }

    public void Rotate()
    {
        // If neither touch nor mouse is down, this stays zero, and the target turns by the
        // previous x times speed.
        Vector2 currentPosition = Vector2.zero;

        if (Input.touchCount > 0)
        {
            currentPosition = Input.GetTouch(0).position;
        }
        else if (Input.GetMouseButton(0))
        {
            currentPosition = Input.mousePosition;
        }

        target.RotateAround(target.position, Vector3.up, (previousPosition.x - currentPosition.x) * (speed) * Time.deltaTime);
        previousPosition = currentPosition;
    }

    public void Released()
    {

    }
}
