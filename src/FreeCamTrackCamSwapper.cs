/*
 * Switches between a free camera and a track camera from one flag. SwapCamera flips freeCamOn.
 * Every frame, Update shows the free camera and its alert text and hides the track camera when the
 * flag is true, and does the reverse when it is false. Start clears the flag and hides the alert
 * text.
 */
using UnityEngine;

public class FreeCamTrackCamSwapper : MonoBehaviour
{
    public bool freeCamOn;
    public GameObject freeCamera;
    public GameObject trackCamera;
    public GameObject freeCamAlertText;
    public GameObject vmCam;
    // Start is called before the first frame update
    void Start()
    {
        freeCamOn = false;
        freeCamAlertText.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if(freeCamOn == true)
        {
            freeCamera.SetActive(true);
            trackCamera.SetActive(false);
            freeCamAlertText.SetActive(true);
        }

        else if (freeCamOn == false)
        {
            freeCamera.SetActive(false);
            trackCamera.SetActive(true);
            freeCamAlertText.SetActive(false);
        }
    }

    public void SwapCamera()
    {
        if(freeCamOn == false)
        {
            freeCamOn = true;
        }
        else if(freeCamOn == true)
        {
            freeCamOn = false;
        }
    }
}
