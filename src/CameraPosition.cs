using UnityEngine;

public class CameraPosition : MonoBehaviour
{
    /// <summary>
    /// Debug.DrawRay only shows in the Scene view and only while this object is selected.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        // Just draws a magenta ray towards the forward direction of the camera.
        Debug.DrawRay(transform.position, transform.forward * 100f, Color.magenta);
    }
}
