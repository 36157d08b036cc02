using CaldaNex.Data.Battle;

namespace CaldaNex.Battle.Interfaces
{
    /// <summary>
    /// Holds the units of the battle being played.
    /// </summary>
    public interface IBattleEntitiesController
    {
        void LoadBattle(BattleData data);
    }
}
