namespace CaldaNex.View.QuestLine
{
    /// <summary>
    /// Asks the quest lines view to show the quests of one line.
    /// </summary>
    public class ShowQuestLineDetailsSignal
    {
        public int QuestLineId { get; }

        public ShowQuestLineDetailsSignal(int questLineId)
        {
            QuestLineId = questLineId;
        }
    }
}
