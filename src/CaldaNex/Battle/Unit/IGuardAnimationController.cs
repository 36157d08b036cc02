namespace CaldaNex.Battle.Unit
{
    /// <summary>
    /// Plays a guard's animations.
    /// </summary>
    public interface IGuardAnimationController
    {
    }
}
