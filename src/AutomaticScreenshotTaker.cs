using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

public class AutomaticScreenshotTaker : MonoBehaviour
{
    public bool automaticScreenshotsEnabled;
    public PlayableDirector pd;
    public ScreenshotCreator scScript;
    public InputField resMulti;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // A root playable speed above zero means the timeline is playing.
        if (pd.playableGraph.GetRootPlayable(0).GetSpeed() > 0)
        {
            if (automaticScreenshotsEnabled == true)
            {
            }
        }
    }

    /// <summary>
    /// The same text feeds the float render multiplier and the int capture multiplier. The capture
    /// multiplier takes the whole-number part of the parsed value.
    /// </summary>
    public void ScreenshotResolutionUpdate()
    {
        scScript.renderSizeMultiplier = float.Parse(resMulti.text);
        scScript.captureSizeMultiplier = (int)float.Parse(resMulti.text);
        if (float.Parse(resMulti.text) > 10)
        {
            resMulti.text = "10";
        }
        else if (float.Parse(resMulti.text) < 0)
        {
            resMulti.text = "1";
        }
    }
}
