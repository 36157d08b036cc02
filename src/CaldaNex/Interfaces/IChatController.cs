/*
 * Chat contract: send messages, load history through OnChatHistoryLoaded, receive messages, and
 * track unread count with MarkAsRead.
 */
using System;
using CaldaNex.Data.Chat;

namespace CaldaNex.Interfaces
{
  public interface IChatController
  {
    event EventHandler<Message[]> OnChatHistoryLoaded;

    event EventHandler<Message> OnMessageReceived;

    int UnreadMessages { get; }

    void SendMessage(string message);

    void GetHistory();

    void MarkAsRead();
  }
}
