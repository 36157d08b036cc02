/*
 * Shows the equipment camera only while an object named "Equipment" exists. Awake hides the camera
 * and turns it on half a second later if such an object is found, and Update hides it once the
 * object is gone.
 */
using UnityEngine;

public class GuardHangar_VirtualCameraController : MonoBehaviour
{
    public GameObject equipmentCameraObject;

    public GameObject equipmentObject;

    private void Awake()
    {
        equipmentCameraObject.SetActive(false);
        equipmentObject = null;
        equipmentObject = GameObject.Find("Equipment");

        if (equipmentObject != null)
        {
            Invoke("EnableCamera", 0.5f);
        }
    }

    /// <summary>
    /// Only this delayed call turns the camera on; Update never re-enables it.
    /// </summary>
    void EnableCamera()
    {
        equipmentCameraObject.SetActive(true);

    }

    void Update()
    {
        equipmentObject = null;
        equipmentObject = GameObject.Find("Equipment");

        if(equipmentObject == null && equipmentCameraObject.activeInHierarchy)
        {
            equipmentCameraObject.SetActive(false);
        }
    }

    private void OnDisable()
    {
        CancelInvoke();
    }
}
