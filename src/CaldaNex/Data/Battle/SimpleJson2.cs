using System.Collections.Generic;

namespace CaldaNex.Data.Battle
{
    public static class SimpleJson2
    {
        /// <summary>
        /// A JSON object read as it is, its values by name, such as a date written
        /// {"$date": "..."}.
        /// </summary>
        public class JsonObject : Dictionary<string, object>
        {
        }
    }
}
