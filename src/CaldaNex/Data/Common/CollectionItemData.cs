/*
 * Holds three ItemData values, for the item, its cost and its shard, together with the IsMax flag.
 */
using CaldaNex.Data.Equipment;

namespace CaldaNex.Data.Common
{
    public class CollectionItemData
    {
        public ItemData Item { get; set; }

        public ItemData Cost { get; set; }

        public ItemData Shard { get; set; }

        public bool IsMax { get; set; }
    }
}
