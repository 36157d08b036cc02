/*
 * Immutable message carrying one rank value.
 */
namespace CaldaNex.Data.Characters
{
    public class CharacterRankChangedSignal
    {
        public readonly int Rank;

        public CharacterRankChangedSignal(int rank)
        {
            Rank = rank;
        }
    }
}
