namespace CaldaNex.Signals
{
    /// <summary>
    /// The side of a battle, as the server's team index: 0 is the player's squad.
    /// </summary>
    public enum TakingTeam
    {
        Player,
        Enemy
    }
}
