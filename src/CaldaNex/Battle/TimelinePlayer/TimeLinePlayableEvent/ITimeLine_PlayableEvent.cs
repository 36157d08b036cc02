namespace CaldaNex.Battle.TimelinePlayer.TimeLinePlayableEvent
{
    /// <summary>
    /// The events of one attack's timeline.
    /// </summary>
    public interface ITimeLine_PlayableEvent
    {
    }
}
