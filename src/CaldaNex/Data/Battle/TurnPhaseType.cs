namespace CaldaNex.Data.Battle
{
    /// <summary>
    /// The phases of a battle turn, in the order they are played.
    /// </summary>
    public enum TurnPhaseType
    {
        Start,
        PreAttack,
        PreDefend,
        Attack,
        Defend,
        PostAttack,
        PostDefend,
        Finish
    }
}
