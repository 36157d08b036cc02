/*
 * An empty interface; implementing it adds no methods or properties to a type.
 */
namespace CaldaNex.Interfaces
{
    public interface IPlayerStateSyncController
    {
    }
}
