using CaldaNex.Data.Battle.Character;

namespace CaldaNex.Signals
{
    /// <summary>
    /// An update of the battle screen; only the values that changed are given, the others are
    /// null. Damage and TakingTeam together tell of a hit on that team, dealt by Guard.
    /// </summary>
    public class BattleInterfaceData
    {
        public readonly int? Round;
        public readonly float? PlayerHealth;
        public readonly float? EnemyHealth;
        public readonly float? Damage;
        public readonly TakingTeam? TakingTeam;
        public readonly float? MaxPlayerHealth;
        public readonly float? MaxEnemyHealth;
        public readonly GuardObject Guard;
        public readonly float? PlayerSpeed;
        public readonly float? EnemySpeed;

        public BattleInterfaceData(int? round, float? playerHealth, float? enemyHealth, float? damage, TakingTeam? takingTeam,
            float? maxPlayerHealth, float? maxEnemyHealth, GuardObject guard, float? playerSpeed = null, float? enemySpeed = null)
        {
            Round = round;
            PlayerHealth = playerHealth;
            EnemyHealth = enemyHealth;
            Damage = damage;
            TakingTeam = takingTeam;
            MaxPlayerHealth = maxPlayerHealth;
            MaxEnemyHealth = maxEnemyHealth;
            Guard = guard;
            PlayerSpeed = playerSpeed;
            EnemySpeed = enemySpeed;
        }
    }
}
