/*
 * Account details response holding the player account plus an array of server segment entries.
 */
using CaldaNex.Data.Player;
using CaldaNex.Data.Servers;

namespace CaldaNex.Data.Responses
{
    public class GetAccountDetailsResponse : GSResponse
    {
        public PlayerAccount playerAccount;
        public ServerInfo[] instanceSegments;
    }
}
