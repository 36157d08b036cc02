namespace CaldaNex.Data.Battle
{
    /// <summary>
    /// Action ids that the battle playback looks for by name (see ActionIdHelper for the groups of
    /// ids): 1 is the standard attack, 2 the plain defend that takes health and shield, 5 the
    /// evade. ShieldDamage and PierceShieldDamage take two of the ids no group claims.
    /// </summary>
    public static class ActionId
    {
        public const int Basic_Attack = 1;
        public const int HealndShieldDamage = 2;
        public const int Evade = 5;
        public const int ShieldDamage = 6;
        public const int PierceShieldDamage = 12;
    }
}
