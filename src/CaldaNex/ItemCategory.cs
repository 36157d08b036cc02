namespace CaldaNex
{
    /// <summary>
    /// An item's kind, as the number GSItem.CategoryID holds; a missing CategoryID reads as
    /// Default (0), which names no equipment slot.
    /// </summary>
    public enum ItemCategory
    {
        Default,
        Guard,
        Pilot,
        Weapon,
        Armour,
        Core,
        Sensor,
        Shard,
        Skins
    }
}
