/*
 * Response with no fields of its own, so only the inherited GSResponse fields are read.
 */
namespace CaldaNex.Data.Responses
{
    public class SubmitTemplateSquadLocationsResponse : GSResponse
    {
    }
}
