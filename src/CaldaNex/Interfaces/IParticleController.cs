/*
 * Play and pause control for particles, with IsPaused reporting the current state.
 */
namespace CaldaNex.Interfaces
{
  public interface IParticleController
  {
    bool IsPaused { get; }

    void Play();

    void Pause();
  }
}
