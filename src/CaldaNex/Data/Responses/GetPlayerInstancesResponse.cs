/*
 * Response listing character overviews in the public field playerInstances.
 */
using CaldaNex.Data.Characters;

namespace CaldaNex.Data.Responses
{
    public class GetPlayerInstancesResponse : GSResponse
    {
        public CharacterOverview[] playerInstances;
    }
}
