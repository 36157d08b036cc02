/*
 * Immutable message carrying a character's new level, current XP and XP needed for the next level,
 * fixed at construction through readonly fields.
 */
namespace CaldaNex.Data.Characters
{
    public class CharacterLeveledUpSignal
    {
        public readonly int NewLevel;
        public readonly long CurrentXp;
        public readonly long NextLevelRequiredXp;

        public CharacterLeveledUpSignal(int newLevel, long currentXp, long nextLevelRequiredXp)
        {
            this.NewLevel = newLevel;
            this.CurrentXp = currentXp;
            this.NextLevelRequiredXp = nextLevelRequiredXp;
        }
    }
}
