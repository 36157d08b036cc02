/*
 * Answers whether a feature is active by name, optionally with a level, or by GameSparks typed
 * request and response types.
 */
using GameSparks.Core;

namespace CaldaNex.Interfaces
{
  public interface IFeatureController
  {
    bool FeatureActive(string name);

    bool FeatureActive(string name, out int level);

    bool FeatureActive<T, TZ>(GSTypedRequest<T, TZ> request) where T : GSTypedRequest<T, TZ>
                                                              where TZ : GSTypedResponse;
  }
}
