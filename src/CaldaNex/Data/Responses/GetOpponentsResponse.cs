/*
 * Response listing leaderboard positions under the plain key data.
 */
using CaldaNex.Data.Leaderboard;

namespace CaldaNex.Data.Responses
{
    public class GetOpponentsResponse : GSResponse
    {
        public Position[] data { get; set; }
    }
}
