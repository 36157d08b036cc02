/*
 * Names three icon sizes, Small to Large, as enum values 0 to 2.
 */
namespace CaldaNex.Data.Equipment
{
    public enum IconSize
    {
        Small,
        Medium,
        Large
    }
}
