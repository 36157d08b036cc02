/*
 * Chat message built from a GameSparks team chat message; when is the local DateTime.Now tick
 * count at the moment Create runs.
 */
using System;
using GameSparks.Api.Messages;

namespace CaldaNex.Data.Chat {
	public class Message {
		public string fromId { get; set; }
		public string id {get; set; }
		public string message { get; set; }
		public long when {get; set;}
		public string who { get; set; }

		public static Message Create(TeamChatMessage message) {
			return new Message() { message = message.Message, id = message.ChatMessageId, fromId = message.FromId, when = DateTime.Now.Ticks, who = message.Who};
		}
	}
}
