/*
 * Flies a camera through its Rigidbody using configurable keys. Each held movement key overwrites
 * the velocity along one local axis, and releasing a key sets the velocity to zero. The rotation
 * is kept in currentRot and written to the body's transform every frame. The rotate keys then
 * compute the next currentRot from the body's current Euler angles. ResetFreeCamPos returns the
 * camera to initialTransform and stops it.
 */
using System.Xml.Serialization;
using UnityEngine;
using Zenject;

public class FreeMovementCamera : MonoBehaviour
{
    public GameObject dollyCam;
    public KeyCode forwardKey;
    public KeyCode backKey;
    public KeyCode leftKey;
    public KeyCode rightKey;
    public KeyCode upwardsKey;
    public KeyCode downwardsKey;
    public KeyCode rotateRight;
    public KeyCode rotateLeft;
    public KeyCode rotateUp;
    public KeyCode rotateDown;
    public float moveSpeed;
    public float rotateSpeed;
    /// <summary>
    /// Fetched in Start from this object, and both Update and ResetFreeCamPos need it, so the
    /// object must carry a Rigidbody.
    /// </summary>
    Rigidbody camRB;
    private Rigidbody camHolderRB;
    public bool freeCamOn;
    private Quaternion currentRot;
    private Transform currentPos;
    /// <summary>
    /// Sign applied to the vertical rotation steps, which InvertCameraRotation negates; at 0 the up
    /// and down keys change nothing.
    /// </summary>
    public float inverter;
    public Transform initialTransform;
    // Start is called before the first frame update
    void Start()
    {
        camRB = gameObject.GetComponent<Rigidbody>();
        currentRot = transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        // Held keys assign rather than add velocity, so when several are held the last one checked
        // in this order wins; forward and right together move only right.
        if(Input.GetKey(forwardKey))
        {
            camRB.velocity = transform.forward * moveSpeed;
        }

        // A release zeroes the whole velocity, not only the forward part, even while another key
        // is held; that key restores its velocity on the next frame.
        if(Input.GetKeyUp(forwardKey))
        {
            camRB.velocity = transform.forward * 0;
        }

        if(Input.GetKey(backKey))
        {
            camRB.velocity = transform.forward * -moveSpeed;
        }

        if(Input.GetKeyUp(backKey))
        {
            camRB.velocity = transform.forward * 0;
        }

        if(Input.GetKey(leftKey))
        {
            camRB.velocity = transform.right * -moveSpeed;
        }

        if(Input.GetKeyUp(leftKey))
        {
            camRB.velocity = transform.right * 0;
        }

        if(Input.GetKey(rightKey))
        {
            camRB.velocity = transform.right * moveSpeed;
        }

        if(Input.GetKeyUp(rightKey))
        {
            camRB.velocity = transform.right * 0;
        }

        if(Input.GetKey(upwardsKey))
        {
            camRB.velocity = transform.up * moveSpeed;
        }

        if(Input.GetKeyUp(upwardsKey))
        {
            camRB.velocity = transform.up * 0;
        }

        if(Input.GetKey(downwardsKey))
        {
            camRB.velocity = transform.up * -moveSpeed;
        }

        if(Input.GetKeyUp(downwardsKey))
        {
            camRB.velocity = transform.up * 0;
        }

        // Applies the rotation chosen on the previous frame; the rotate keys below only update
        // currentRot.
        camRB.transform.rotation = currentRot;

        if (Input.GetKey(rotateRight))
        {
            // Yaw step: with rotateSpeed 2, a y angle of 90 becomes 92 for each frame the key is
            // held, so the turn rate depends on frame rate.
            currentRot = Quaternion.Euler(camRB.rotation.eulerAngles.x, camRB.rotation.eulerAngles.y + rotateSpeed, camRB.rotation.eulerAngles.z);
        }

        if (Input.GetKey(rotateLeft))
        {
            currentRot = Quaternion.Euler(camRB.rotation.eulerAngles.x, camRB.rotation.eulerAngles.y - rotateSpeed, camRB.rotation.eulerAngles.z);
        }

        if (Input.GetKey(rotateUp))
        {
            currentRot = Quaternion.Euler(camRB.rotation.eulerAngles.x + (rotateSpeed * inverter), camRB.rotation.eulerAngles.y, camRB.rotation.eulerAngles.z);
        }

        if (Input.GetKey(rotateDown))
        {
            currentRot = Quaternion.Euler(camRB.rotation.eulerAngles.x + (-rotateSpeed * inverter), camRB.rotation.eulerAngles.y, camRB.rotation.eulerAngles.z);
        }
    }

    /// <summary>
    /// Flips the vertical rotation direction, for example 1 to -1 and back.
    /// </summary>
    public void InvertCameraRotation()
    {
        inverter *= -1;
    }

    /// <summary>
    /// Also sets currentRot, otherwise the next Update would write the old rotation back.
    /// </summary>
    public void ResetFreeCamPos()
    {
        gameObject.transform.position = initialTransform.position;
        gameObject.transform.rotation = initialTransform.rotation;
        currentRot = initialTransform.rotation;
        camRB.velocity = new Vector3(0, 0, 0);
    }
}
