/*
 * Shows the chat as a single rich-text label and sends typed messages through the IChatController.
 * Initialize subscribes to new messages and to history loads, then asks for the history; Dispose
 * removes both handlers. Each message becomes one colored line, with the local player's own lines
 * in a different color, and names and text are escaped so a '<' in them is shown literally. Lines
 * are kept in a StringBuilder that holds the newest 50, and the label is rebuilt from it after
 * each change. Enabling or disabling the object marks the chat as read.
 */
using System;
using System.Text;
using CaldaNex.Data.Chat;
using CaldaNex.Interfaces;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex.Chat
{
    public class PlayerChat : MonoBehaviour, IInitializable, IDisposable
    {
        [SerializeField]
        private TextMeshProUGUI _label;
        [SerializeField]
        private TMP_InputField _input;
        [SerializeField]
        private ScrollRect _scrollRect;
        private IChatController _chatController;
        private ICharacterController _characterController;
        private StringBuilder _builder = new StringBuilder();
        private const string MyChatColor = "<color=#ffffff>{0}</color>";
        private const string OtherChatColor = "<color=#dcffff>{0}</color>";
        private const string ServerChatColor = "<color=#fff59b>{0}</color>";
        private int messageCount;
        [Inject]
        public void Construct(IChatController chatController, ICharacterController characterController)
        {
            _characterController = characterController;
            _chatController = chatController;
            // Pressing submit in the input field sends its current text.
            _input.onSubmit.AddListener((x) => { SendMessage(); });
        }

        private void ProcessIosSubmit()
        {
            if (_input.wasCanceled)
            {
                _input.text = string.Empty;
                return;
            }
            SendMessage();
        }


        public void Initialize()
        {
            _chatController.OnMessageReceived += ChatControllerOnOnMessageReceived;
            _chatController.OnChatHistoryLoaded += ChatControllerOnOnChatHistoryLoaded;
            _chatController.GetHistory();
        }

        private void OnEnable()
        {
            // _chatController is null until Construct runs, so the call is skipped in that case.
            _chatController?.MarkAsRead();
        }

        private void OnDisable()
        {
            _chatController?.MarkAsRead();
        }

        public void Dispose()
        {
            _chatController.OnMessageReceived -= ChatControllerOnOnMessageReceived;
            _chatController.OnChatHistoryLoaded -= ChatControllerOnOnChatHistoryLoaded;
        }

        private void ChatControllerOnOnChatHistoryLoaded(object sender, Message[] e)
        {
            // A loaded history replaces the text and resets messageCount.
            _builder.Clear();
            messageCount = 0;
            foreach (var message in e)
            {
                var self = message.fromId == _characterController.Id;
                // Own messages are recognized by matching fromId against the local character's Id.
                AddText(string.Format(self ? MyChatColor : OtherChatColor, "<b>" + EscapeRichText(message.who) + "</b>: " + EscapeRichText(message.message)));
            }

            _label.text = _builder.ToString();
        }

        private void ChatControllerOnOnMessageReceived(object sender, Message e)
        {
            if (e == null)
            {
                return;
            }
            var self = e.fromId == _characterController.Id;
            AddText(string.Format(self ? MyChatColor : OtherChatColor, "<b>" + EscapeRichText(e.who) + "</b>: " + EscapeRichText(e.message)));
            _label.text = _builder.ToString();
        }

        private static string EscapeRichText(string value)
        {
            // Each '<' is wrapped in noparse so TextMeshPro shows it as text instead of starting a
            // tag; null and empty values pass through unchanged.
            return string.IsNullOrEmpty(value) ? value : value.Replace("<", "<noparse><</noparse>");
        }

        /// <summary>
        /// Once 50 lines are counted, the oldest line is dropped. The loop finds the first newline,
        /// and Remove takes everything up to and including it; if no newline is found, i ends at
        /// Length - 1 and the whole buffer is cleared. Newlines inside a message become spaces, so
        /// each message stays on one line, which the line counting relies on.
        /// </summary>
        private void AddText(string line)
        {
            if (messageCount >= 50)
            {
                int i = 0;
                for (; i < _builder.Length - 1; i++)
                {
                    if (_builder[i] == '\n')
                    {
                        break;
                    }
                }
                _builder.Remove(0, i + 1);
            }
            messageCount++;
            _builder.AppendLine(line.Replace(Environment.NewLine, " ").Replace("\n", " "));
        }
        public void SendMessage()
        {
            // Blank or whitespace-only input is not sent and stays in the field; sent text is
            // cleared.
            if (string.IsNullOrWhiteSpace(_input.text))
            {
                return;
            }
            _chatController.SendMessage(_input.text);
            _input.text = string.Empty;
        }
    }
}
