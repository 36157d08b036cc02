/*
 * Immutable drag-state message: which card it is, whether its drag started (true) or ended
 * (false), and which side the card belongs to.
 */
using CaldaNex.View.Formation;

namespace CaldaNex.View.Equipment
{
    public class ItemCardDragStateSignal
    {
        public readonly ItemCard ItemCard;
        public readonly bool State;
        public readonly bool IsEquipSetup;

        public ItemCardDragStateSignal(ItemCard itemCard, bool state, bool isEquipSetup)
        {
            ItemCard = itemCard;
            State = state;
            IsEquipSetup = isEquipSetup;
        }
    }
}
