/*
 * String-to-bool flag map with three typed accessors, whose private constants hold the key names.
 * Each accessor returns true only when its key exists and maps to true. A missing key therefore
 * reads as false instead of throwing KeyNotFoundException, so an empty map gives false for all
 * three.
 */
using System.Collections.Generic;

namespace CaldaNex.Data.Responses
{
 
    /// <summary>
    /// server response flags passed to custom auth handler
    /// </summary>
    public sealed class GsPlayerFlags : Dictionary<string, bool>
    {
        private const string accountCreated = "accountCreated";
        private const string userNameSet = "userNameSet";
        private const string isPlayerRegistered = "isPlayerRegistered";

        public bool AccountCreated => ContainsKey(accountCreated) && this[accountCreated];
        public bool UserNameSet => ContainsKey(userNameSet) && this[userNameSet];
        public bool IsRegistered => ContainsKey(isPlayerRegistered) && this[isPlayerRegistered];
    }
}
