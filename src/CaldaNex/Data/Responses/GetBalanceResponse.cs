/*
 * Response holding a single GSBalance under key balance, plus the shared fields.
 */
using CaldaNex.Data.Common;

namespace CaldaNex.Data.Responses
{
    public class GetBalanceResponse : GSResponse
    {
        public GSBalance balance { get; set; }
    }
}
