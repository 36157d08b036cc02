/*
 * Response listing item details as a GSItem array under key itemDetails.
 */
using CaldaNex.Data.Equipment;

namespace CaldaNex.Data.Responses
{
    public class GetAllItemsResponse : GSResponse
    {
        public GSItem[] itemDetails { get; set; }
    }
}
