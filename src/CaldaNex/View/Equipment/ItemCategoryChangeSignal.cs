/*
 * Immutable message carrying an ItemCategory value that is set once in its constructor.
 */
namespace CaldaNex.View.Equipment
{
    public class ItemCategoryChangeSignal
    {
        public readonly ItemCategory ItemCategory;
        
        public ItemCategoryChangeSignal(ItemCategory itemCategory)
        {
            ItemCategory = itemCategory;
        }
    }
}
