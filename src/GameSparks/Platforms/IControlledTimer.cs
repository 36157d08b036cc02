/*
 * Extends the timer interface with an Update method that takes a tick count from the caller.
 */
namespace GameSparks.Platforms
{
    public interface IControlledTimer : IGameSparksTimer
    {
        void Update(long ticks);
    }
}
