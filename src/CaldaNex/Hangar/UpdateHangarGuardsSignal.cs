/*
 * Empty signal type; on receiving it, HangarController re-syncs guard models with the current
 * squad.
 */
namespace CaldaNex.Hangar
{
  public class UpdateHangarGuardsSignal
  {
  }
}
