/*
 * Immutable signal that carries one quest's new progress and completion flag, set only through the
 * constructor.
 */
namespace CaldaNex.Data.Quests
{
    public class QuestUpdatedSignal
    {
        public int QuestLineId { get; }

        public int QuestId { get; }

        public int Progress { get; }

        public bool IsCompleted { get; }

        public QuestUpdatedSignal(int questLineId, int questId, int progress, bool isCompleted)
        {
            QuestLineId = questLineId;
            QuestId = questId;
            Progress = progress;
            IsCompleted = isCompleted;
        }
    }
}
