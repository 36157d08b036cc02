/*
 * Declares a guard component's activate, deactivate, process and remove steps, plus a busy flag.
 */
using CaldaNex.Data.Battle;

namespace CaldaNex.Guards
{
  public interface IGuardComponent
  {
    bool IsProcessing { get; }

    void Activate();

    void Deactivate();

    void Process(Action action);

    void Remove();
  }
}
