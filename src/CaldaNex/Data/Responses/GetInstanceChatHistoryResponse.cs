/*
 * Response carrying chat history as a Message array under messageList.
 */
using CaldaNex.Data.Chat;

namespace CaldaNex.Data.Responses
{
    public class GetInstanceChatHistoryResponse : GSResponse
    {
        public Message[] messageList { get; set; }
    }
}
