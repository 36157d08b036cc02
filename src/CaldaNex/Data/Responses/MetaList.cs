using System.Collections.Generic;

namespace CaldaNex.Data.Responses
{
    /// <summary>
    /// synclog data as gs response payload
    /// </summary>
    public class MetaList : Dictionary<string, long> {}
}
