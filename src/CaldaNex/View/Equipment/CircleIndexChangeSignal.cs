/*
 * Immutable signal payload that carries a single integer index.
 */
namespace CaldaNex.View.Equipment
{
    public class CircleIndexChangeSignal
    {
        public readonly int Index;

        public CircleIndexChangeSignal(int index)
        {
            Index = index;
        }
    }
}
