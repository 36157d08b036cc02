/*
 * Immutable signal that carries the index, quest line id and quest id of the newly active quest.
 */
namespace CaldaNex.Data.Quests
{
    public class ActiveQuestChangedSignal
    {
        public int Index { get; }

        public int QuestLineId { get; }

        public int QuestId { get; }

        public ActiveQuestChangedSignal(int index, int questLineId, int questId)
        {
            Index = index;
            QuestLineId = questLineId;
            QuestId = questId;
        }
    }
}
