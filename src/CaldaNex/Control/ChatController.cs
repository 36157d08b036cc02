using CaldaNex.Data;
using CaldaNex.Data.Chat;
using CaldaNex.Data.Responses;
using CaldaNex.Interfaces;
using GameSparks.Api.Messages;
using System;
using System.Linq;
using UnityEngine;
using Zenject;

namespace CaldaNex.Control
{
    public class ChatController : IChatController
    {
        private const string LastReadKey = "lastReadChatMessage";

        private readonly GamesparksController _gamesparksController;
        private readonly ICharacterController _characterController;

        private Message _lastMessage;
        private Message _lastReadMessage;
        private string LastReadId
        {
            get => PlayerPrefs.HasKey(LastReadKey) ? PlayerPrefs.GetString(LastReadKey) : string.Empty;
            set
            {
                PlayerPrefs.SetString(LastReadKey, value);
                PlayerPrefs.Save();
            }
        }
        public event EventHandler<Message[]> OnChatHistoryLoaded;
        public event EventHandler<Message> OnMessageReceived;

        public int UnreadMessages { get; private set; }

        [Inject]
        public ChatController(GamesparksController gamesparksController, ICharacterController characterController)
        {
            _characterController = characterController;
            _gamesparksController = gamesparksController;

            TeamChatMessage.Listener += OnChatMessageReceived;
        }

        private void OnChatMessageReceived(TeamChatMessage payload)
        {
            var message = Message.Create(payload);

            if (_characterController.Id == null)
            {
                return;
            }

            if (message.fromId != _characterController.Id)
            {
                UnreadMessages++;
                _lastMessage = message;
            }

            OnMessageReceived?.Invoke(this, message);
        }

        public void SendMessage(string message)
        {
            _gamesparksController.SendChatMessage(message ?? "");
        }

        public void MarkAsRead()
        {
            UnreadMessages = 0;

            if (_lastMessage != null)
            {
                LastReadId = _lastMessage.id;
                _lastReadMessage = _lastMessage;
            }

            // Notify listeners with an empty message.
            OnMessageReceived?.Invoke(this, null);
        }

        public void GetHistory()
        {
            _gamesparksController.GetChatHistory(OnGetChatHistory);
        }

        private void OnGetChatHistory(GetInstanceChatHistoryResponse response)
        {
            if (response.messageList == null || response.messageList.Length == 0)
            {
                return;
            }

            var orderedMessages = response.messageList.OrderBy(x => x.when).ToArray();
            _lastMessage = orderedMessages[orderedMessages.Length - 1];

            UnreadMessages = 0;

            for (var i = orderedMessages.Length - 1; i >= 0; i--)
            {
                if (orderedMessages[i].id == LastReadId)
                {
                    _lastReadMessage = orderedMessages[i];
                    break;
                }

                UnreadMessages++;
            }

            OnChatHistoryLoaded?.Invoke(this, orderedMessages);
        }
    }
}
