/*
 * Sets a linear trail width curve once at Start, running from originWidth at time 0 to endWidth at
 * time midWidth; with the defaults, width goes from 2 to 0.5 between times 0 and 1.
 */
using UnityEngine;

public class TrailRendererExtension : MonoBehaviour
{
    public float originWidth = 2f;
    public float midWidth = 1f;
    public float endWidth = 0.5f;
    public TrailRenderer tRenderer;

    void Start()
    {
       tRenderer.widthCurve = AnimationCurve.Linear(0, originWidth, midWidth, endWidth);

    }

   
}
