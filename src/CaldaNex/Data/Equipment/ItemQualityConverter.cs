
/*
 * Maps an item's star rating to an ItemQuality tier.
 */
namespace CaldaNex.Data.Equipment
{
    public static class ItemQualityConverter
    {
        public static ItemQuality ConvertStarRating(int starRating)
        {
            // Ratings 1 through 5 map to one tier each, every rating from 6 to 12 gives Legendary,
            // and anything else, such as 0, a negative number or 13, falls through to None.
            switch (starRating)
            {
                //Please don't add a variable for this... it's a very fixed rule.
                case 1: return ItemQuality.Basic;
                case 2: return ItemQuality.Common;
                case 3: return ItemQuality.Unusual;
                case 4: return ItemQuality.Rare;
                case 5: return ItemQuality.Epic;
                case 6: 
                case 7: 
                case 8: 
                case 9: 
                case 10: 
                case 11: 
                case 12:
                    return ItemQuality.Legendary;
            }

            return ItemQuality.None;
        }
    }
}
