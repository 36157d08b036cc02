using System.Collections.Generic;

namespace CaldaNex.Data.Equipment
{
    /// <summary>
    /// Holds the player's items as a flat list; a new inventory starts with an empty list, never
    /// null.
    /// </summary>
    public class Inventory
    {
        public List<ItemData> Items { get; set; }

        public Inventory()
        {
            Items = new List<ItemData>();
        }

        /// <summary>
        ///     Need this public method as the item data is currently a value type.
        /// </summary>
        public void RemoveEquipmentIds()
        {
            for (var i = 0; i < Items.Count; i++)
            {
                if (!string.IsNullOrWhiteSpace(Items[i].EquipmentId))
                {
                    var v = Items[i];
                    v.EquipmentId = null;
                    Items[i] = v;
                }
            }
        }
    }
}
