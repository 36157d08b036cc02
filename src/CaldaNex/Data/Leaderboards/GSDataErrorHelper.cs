using System.Collections.Generic;
using GameSparks.Core;

namespace CaldaNex.Data.Leaderboards
{
    public static class GSDataErrorHelper
    {
        /// <summary>
        /// Reads the errors of a response, one per entry of its error object: the entry's key is
        /// the code and its value the message. Returns whether there is any; timeout tells whether
        /// one of them is a timeout (a key or value "timeout").
        /// </summary>
        public static bool GetErrors(GSTypedResponse response, out List<GSError> errors, out bool timeout)
        {
            errors = new List<GSError>();
            timeout = false;
            if (response == null || !response.HasErrors || response.Errors == null)
            {
                return false;
            }

            foreach (KeyValuePair<string, object> entry in response.Errors.BaseData)
            {
                var message = entry.Value?.ToString();
                errors.Add(new GSError { Code = entry.Key, Message = message });
                timeout |= entry.Key == "timeout" || message == "timeout";
            }

            return errors.Count > 0;
        }
    }
}
