/*
 * Empty marker signal, fired over the SignalBus to toggle the XP bar.
 */
namespace CaldaNex.View.Header
{
	public class ToggleXPBarSignal
	{
	}
}
