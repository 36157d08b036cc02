/*
 * Background color choices with implicit values, so Blue is 0 and the default.
 */
namespace CaldaNex.Data.UI
{
  public enum BackgroundColorType
  {
    Blue,
    Red,
    Green
  }
}
