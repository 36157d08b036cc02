/*
 * Keeps a notification badge in step with the chat's unread count, which is read straight from
 * IChatController.UnreadMessages. A single new message and a loaded history both trigger
 * CheckValues, through two overloads that differ only in the event argument type. Handlers are
 * added in OnInitialize and removed in OnDispose.
 */
using CaldaNex.Data.Chat;
using CaldaNex.View.Notices;
using CaldaNex.Interfaces;
using Zenject;

namespace CaldaNex.Chat
{
    public class UnreadChatCounter : NotificationCounter
    {
        private IChatController _chatController;

        public override int Value => _chatController.UnreadMessages;

        [Inject]
        public void Construct(IChatController chatController)
        {
            _chatController = chatController;
        }

        protected override void OnInitialize()
        {
            _chatController.OnMessageReceived += ChatControllerOnOnMessageReceived;
            _chatController.OnChatHistoryLoaded += ChatControllerOnOnMessageReceived;
        }

        private void ChatControllerOnOnMessageReceived(object sender, Message[] e)
        {
            CheckValues();
        }

        private void ChatControllerOnOnMessageReceived(object sender, Message e)
        {
            CheckValues();
        }

        protected override void OnDispose()
        {
            _chatController.OnMessageReceived -= ChatControllerOnOnMessageReceived;
            _chatController.OnChatHistoryLoaded -= ChatControllerOnOnMessageReceived;
        }
    }
}
