/*
 * Button icon choices; None is first, so an unset field means no icon.
 */
namespace CaldaNex.Data.UI
{
  public enum ButtonIconType
  {
    None,
    Cross,
    Tick
  }
}
