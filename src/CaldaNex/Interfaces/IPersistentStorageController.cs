/*
 * Declares only Dispose; the contract has no other storage members.
 */
namespace CaldaNex.Interfaces
{
  public interface IPersistentStorageController
  {
    void Dispose();
  }
}
