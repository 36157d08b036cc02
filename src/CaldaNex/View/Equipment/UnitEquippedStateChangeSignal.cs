/*
 * Immutable message pairing a unit with an equipped-state value; the constructor sets both fields
 * once.
 */
using CaldaNex.Data.Squads;

namespace CaldaNex.View.Equipment
{
    public class UnitEquippedStateChangeSignal
    {
        public readonly Unit Unit;
        public readonly Unit.EquippedState State;
        
        public UnitEquippedStateChangeSignal(Unit unit, Unit.EquippedState state)
        {
            Unit = unit;
            State = state;
        }
    }
}
