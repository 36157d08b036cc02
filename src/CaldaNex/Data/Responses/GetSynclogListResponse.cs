/*
 * Response holding metaList as string keys mapped to long values.
 */
using System.Collections.Generic;

namespace CaldaNex.Data.Responses
{
    public class GetSynclogListResponse : GSResponse
    {
        public Dictionary<string, long> metaList { get; set; }
    }
}
