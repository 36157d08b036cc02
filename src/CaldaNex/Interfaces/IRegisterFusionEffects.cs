/*
 * Lets FusionEffect instances be registered and later unregistered.
 */
using CaldaNex.Effects;

namespace CaldaNex.Interfaces
{
  public interface IRegisterFusionEffects
  {
    void Register(FusionEffect effect);

    void Unregister(FusionEffect effect);
  }
  
}
