namespace CaldaNex.Data.Common
{
    /// <summary>
    /// Which items a collection list covers: Guards, Pilots or Both filter the inventory by
    /// category; the other values leave it unfiltered.
    /// </summary>
    public enum ECollectionTypeOfPanel
    {
        Both,
        Guards,
        Pilots,
        Character,
        Panel_Guard,
        Panel_Pilot
    }
}
