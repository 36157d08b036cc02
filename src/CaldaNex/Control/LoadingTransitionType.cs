namespace CaldaNex.Control
{
    /// <summary>
    /// How the loading scene covers a view change.
    /// </summary>
    public enum LoadingTransitionType
    {
        Door,
        FadeToGraphic,
        FadeWithDoors
    }
}
