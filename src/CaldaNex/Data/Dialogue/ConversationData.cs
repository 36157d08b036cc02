/*
 * Holds a conversation as an ordered list of DialogueData entries.
 */
using System.Collections.Generic;

namespace CaldaNex.Data.Dialogue
{
    public class ConversationData
    {
        public List<DialogueData> Dialogue { get; set; }
    }
}
