/*
 * Holds, in a readonly field set once by the constructor, which of the four EReason values caused
 * an equipment change.
 */
namespace CaldaNex.Data.Equipment
{
    public class EquipmentChange
    {
        public enum EReason
        {
            Crafting,
            Equipping,
            Unequipping,
            Updating
        }

        public readonly EReason Reason;

        public EquipmentChange(EReason reason)
        {
            Reason = reason;
        }
    }
}
