namespace CaldaNex.Data.Common
{
    /// <summary>
    /// Which items a collection list covers. The panels' own names are the guard and pilot lists
    /// again: ItemCollectionService filters by Guards, Pilots or Both only, and every list it builds
    /// is of pilots or guards.
    /// </summary>
    public enum ECollectionTypeOfPanel
    {
        Both,
        Guards,
        Pilots,
        Character = Guards,
        Panel_Guard = Guards,
        Panel_Pilot = Pilots
    }
}
