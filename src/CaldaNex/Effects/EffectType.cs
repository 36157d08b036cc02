/*
 * Effect categories that IBattleResourceHandler.GetEffect takes along with an id.
 */
namespace CaldaNex.Effects
{
  public enum EffectType
  {
    Basic,
    Special,
    Other
  }
}
