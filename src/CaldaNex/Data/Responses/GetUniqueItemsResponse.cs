/*
 * Response holding separate UniqueItemDetails arrays for pilots and for guards.
 */
using CaldaNex.Data.Equipment;

namespace CaldaNex.Data.Responses
{
    public class GetUniqueItemsResponse : GSResponse
    {
        public UniqueItemDetails[] pilots { get; set; }
        public UniqueItemDetails[] guards { get; set; }
    }
}
