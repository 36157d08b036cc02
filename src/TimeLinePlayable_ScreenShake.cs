/*
 * Timeline behaviour that swaps the noise profile on the active Cinemachine virtual camera. It
 * uses the shake profile while its clip plays and the sway profile when the clip pauses. The brain
 * is resolved from the graph's exposed reference at graph start. The active camera is read again
 * on each play.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

public class TimeLinePlayable_ScreenShake : BasicPlayableBehaviour
{
    public ExposedReference<CinemachineBrain> brain;
    private CinemachineVirtualCamera virtualCamera;

    public NoiseSettings cameraSway;
    public NoiseSettings cameraShake;

    public float amplitudeGain = 1f;
    public float frequencyGain = 15f;
    private float defualtAmplitudeGain = 0;
    private float defualtFrequencyGain = 0;

    private CinemachineBrain _brain;

    public override void OnGraphStart(Playable playable)
    {
        _brain = brain.Resolve(playable.GetGraph().GetResolver());
        // The explicit cast throws if the active camera is some other kind of virtual camera.
        virtualCamera = (CinemachineVirtualCamera)_brain.ActiveVirtualCamera;
    }

    public override void OnBehaviourPlay(Playable playable, FrameData info)
    {
        virtualCamera = (CinemachineVirtualCamera)_brain.ActiveVirtualCamera;
        virtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_NoiseProfile = cameraShake;
    }

    public override void OnBehaviourPause(Playable playable, FrameData info)
    {
        // Uses the camera stored at the last play, so the sway profile goes back on that camera.
        virtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_NoiseProfile = cameraSway;
    }
}
