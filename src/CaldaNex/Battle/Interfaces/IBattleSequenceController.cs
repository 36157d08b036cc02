namespace CaldaNex.Battle.Interfaces
{
    /// <summary>
    /// Plays the battle's sequence.
    /// </summary>
    public interface IBattleSequenceController
    {
    }
}
