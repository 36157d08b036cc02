/*
 * Declares no members, so implementers take on no methods or properties through it.
 */
namespace CaldaNex.Interfaces
{
    public interface IApplicationController
    {
    }
}
