namespace CaldaNex.Control
{
    /// <summary>
    /// The tutorial feature being played; TutorialFeature.Step names it.
    /// </summary>
    public enum ETutorialState
    {
        Type,
        FormationQuest
    }
}
