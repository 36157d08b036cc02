/*
 * Publishes the first instance to run Awake through the static Instance, carrying two camera
 * references. Later instances stay alive but do not replace it.
 */
using UnityEngine;

public class CameraHolder : MonoBehaviour
{
    private static CameraHolder _instance;

    public static CameraHolder Instance
    {
        get { return _instance; }
        set { _instance = value; }
    }

    public Camera parallaxCamera;
    public Camera placementCamera;

    private void Awake()
    {
        if (_instance != null)
        {
            return;
        }
    
        _instance = this;
    }
}
