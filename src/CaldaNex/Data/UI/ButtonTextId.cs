/*
 * Button caption identifiers; None is -1, so Accept starts at 0.
 */
namespace CaldaNex.Data.UI
{
  public enum ButtonTextId
  {
    None = -1,
    Accept,
    Cancel,
    Ok,
    Yes,
    No,
    TryAgain,
    /// <summary>
    /// Numbering jumps here: Reset is 27, so On, Off and Register become 28, 29 and 30.
    /// </summary>
    Reset = 27,
    On,
    Off,
    Register
  }
}
