/*
 * Holds one dialogue line as a term string and a speaker id.
 */
namespace CaldaNex.Data.Dialogue
{
    public class DialogueData
    {
        public string Term { get; set; }
        public int SpeakerId { get; set; }
    }
}
