namespace CaldaNex.Data.Equipment
{
    /// <summary>
    /// An item's quality by star rating: Basic is one star, Epic five, Legendary six and more;
    /// None is no rating.
    /// </summary>
    public enum ItemQuality
    {
        None,
        Basic,
        Common,
        Unusual,
        Rare,
        Epic,
        Legendary
    }
}
