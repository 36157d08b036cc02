/*
 * Message holding the selected item card, which only its constructor can set.
 */
using CaldaNex.View.Formation;

namespace CaldaNex.View.Equipment
{
    public class ItemCardSelectedSignal
    {
        public ItemCard ItemCard { get; private set; }

        public ItemCardSelectedSignal(ItemCard itemCard)
        {
            ItemCard = itemCard;
        }
    }
}
