/*
 * Two immutable XP change carriers. The signal holds a single XP delta as a long. The payload
 * holds added, old and new XP plus old and new next-level thresholds as ints, all set once in its
 * constructor and exposed through getter-only properties.
 */
namespace CaldaNex.Data.Characters
{
    public class CharacterXpChangedSignal
    {
        public readonly long DeltaXp;

        public CharacterXpChangedSignal(long deltaXp)
        {
            DeltaXp = deltaXp;
        }
    }
    
    public class CharacterXpChangePayload
    {
        public int AddedXpValue { get; }
        public int OldXpValue { get; }
        public int NewXpValue { get; }
        public int OldNextLevelXpValue { get; }
        public int NewNextLevelXpValue { get; }
        public CharacterXpChangePayload(int addedXpValue, int oldXpValue, int newXpValue, int oldNextLevelXpValue, int newNextLevelXpValue)
        {
            AddedXpValue = addedXpValue;
            OldXpValue = oldXpValue;
            NewXpValue = newXpValue;
            OldNextLevelXpValue = oldNextLevelXpValue;
            NewNextLevelXpValue = newNextLevelXpValue;
        }
    }
}
