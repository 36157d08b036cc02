/*
 * Ties two sliders and a dropdown to a PlayableDirector. Update mirrors time and root speed into
 * the sliders, and the handlers push slider values back, jump to spaced points, or pause. Start
 * sizes the slider to the duration and pauses.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Playables;

public class playableDirectorTimeSlider : MonoBehaviour
{
    public Slider playSpeedSlider;
    public PlayableDirector pd;
    public Slider pdController;
    public Dropdown cameraPositionJump;
    private float currentPlaySpeed;
    public float playSpeed;
    
    // Start is called before the first frame update
    void Start()
    {
        pdController.minValue = 0;
        pdController.maxValue = (float)pd.duration;
        pd.playableGraph.GetRootPlayable(0).SetSpeed(0);
    }

    // Update is called once per frame
    void Update()
    {
        pdController.value = (float)pd.time;
        playSpeedSlider.value = (float)pd.playableGraph.GetRootPlayable(0).GetSpeed();
    }

    public void UpdateCameraPositionOnTrack()
    {
        pd.time = pdController.value;
    }

    public void UpdateCameraSpeed()
    {
        playSpeed = playSpeedSlider.value;
        pd.playableGraph.GetRootPlayable(0).SetSpeed(playSpeed);
    }

    public void JumpToTrackPoint()
    {
        pd.playableGraph.GetRootPlayable(0).SetSpeed(0);
        if(cameraPositionJump.value > 0)
        {
            // Option k maps to duration/(count-2)*(k-1) minus 0.1; with 6 options and duration 10,
            // option 3 gives 4.9 and option 5 gives 9.9.
            pd.time = (pd.duration / (cameraPositionJump.options.Count - 2) * (cameraPositionJump.value - 1)) - 0.1;
        }
        pdController.value = (float)pd.time;
    }

    public void PauseTrackCamera()
    {
        pd.playableGraph.GetRootPlayable(0).SetSpeed(0);
    }
}
