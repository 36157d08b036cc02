/*
 * Exposes a state machine's current state as a read-only property.
 */
namespace CaldaNex.Interfaces
{
    public interface IStateMachineController
    {
        States CurrentState { get; }
    }

}
