// Stand-in for UnityEngine.Timeline.PlayableTrack: Timeline's track of plain playable clips, bound to nothing.
namespace UnityEngine.Timeline
{
    public class PlayableTrack : TrackAsset
    {
    }
}
