/*
 * Shakes a Cinemachine virtual camera for a set time, then returns it to a sway profile. Start
 * takes the brain's active camera and applies the sway profile. TEST_Shake restarts the Shake
 * coroutine. The coroutine switches the camera's perlin noise to the shake profile with the
 * configured gains and counts frame time up to shakeDuration. It then restores the sway profile
 * with both gains at 1.
 */
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;

public class VirtualCamera_ScreenShake : MonoBehaviour
{
    /// <summary>
    /// The shake method below requires a Camera Brain script component in it. 
    /// We also require to have a set of virtual cameras.  
    /// </summary>
    [Header("CineMachine Brain")] public CinemachineBrain cameraBrain;
    [Header("Virtual Cameras")] public CinemachineVirtualCamera virtualCamera;

    public NoiseSettings cameraSway;
    public NoiseSettings cameraShake;
    [Header("ScreenShake Settings")] public float amplitudeGain = 1f;
    public float frequencyGain = 1f;
    public float shakeDuration = 1f;
    public bool shaking;
    public float shakeTimer;
    // Start is called before the first frame update
    void Start()
    {
        shaking = false;
        virtualCamera = (CinemachineVirtualCamera)cameraBrain.ActiveVirtualCamera;
        virtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_NoiseProfile = cameraSway;
    }

    //Interface method to use shake. 
    public void TEST_Shake()
    {
        // Stopping the running coroutine first means a new call restarts the timer instead of
        // running two shakes at once.
        StopAllCoroutines();
        StartCoroutine(Shake(this.virtualCamera, shakeDuration));
    }


    /// <summary>
    /// Works on the virtualCamera field; TEST_Shake passes that same field as vCamera.
    /// </summary>
    private IEnumerator Shake(CinemachineVirtualCamera vCamera, float shakeTime)
    {
        shakeTimer = 0;
        virtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_NoiseProfile = cameraShake;
        virtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain = amplitudeGain;
        virtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_FrequencyGain = frequencyGain;
        shaking = true;

        // The check comes before the increment, so even a shakeTime of 0 holds the shake for one
        // frame. With shakeTime 1 at 60 fps, it lasts about 61 frames.
        while (shakeTimer <= shakeTime)
        {
            shakeTimer += Time.deltaTime;

            yield return new WaitForEndOfFrame();
        }

        virtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_NoiseProfile = cameraSway;
        virtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain = 1;
        virtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_FrequencyGain = 1;
        shaking = false;
        shakeTimer = 0;
    }

    private void OnDisable()
    {
        // Stopping here skips the reset steps of a shake that is still running.
        StopAllCoroutines();
    }
}
