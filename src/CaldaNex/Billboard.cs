using UnityEngine; 
 
namespace CaldaNex
{
/// <summary>
/// Turns the object around the vertical axis to face away from the main camera.
/// </summary>
public class Billboard : MonoBehaviour { 
    /// <summary>
    /// Object to face towards.
    /// </summary>
    private Camera _camera;

    public void OnEnable()
    {
        // Camera.main is cached on enable, so a camera change later is not seen.
        _camera = Camera.main;
    }

    private void Update() { 
        if (_camera != null) { 
            // Compute vector between the camera and our UI element
            Vector3 dir = transform.position - _camera.transform.position;
                      // Flattening y keeps the object upright. If the camera is straight above,
                      // dir is zero and LookRotation logs a warning.
                      dir.y = 0;

            // Rotate to face the camera
            Quaternion rot = Quaternion.LookRotation(dir);

            // Copy the rotation
            transform.rotation = rot;
        } 
    } 
}
}
