/*
 * Contract for loading battle assets and handing out guard objects and effects per team. Effects
 * are fetched by EffectType and id, or through GetBasic, GetSpecial and GetOther, and are given
 * back with Dispose. Guards are fetched by team and unit index, or built from a Unit under a
 * parent Transform.
 */
using System;
using System.Collections.Generic;
using CaldaNex.Battle.Interfaces;
using CaldaNex.Battle.TimelinePlayer;
using CaldaNex.Data.Battle;
using CaldaNex.Data.Battle.Character;
using CaldaNex.Data.Squads;
using CaldaNex.Effects;
using UnityEngine;

namespace CaldaNex.Interfaces
{
  public interface IBattleResourceHandler
  {
    bool IsLoading { get; }

    void LoadBattle(BattleData data);

    BattleField BattleField { get; set; }

    List<GuardObject> FriendlySquad { get; }

    List<GuardObject> EnemySquad { get; }

    GuardObject GetGuardObject(int teamIndex, int unitIndex);

    GameObject GetEffect(EffectType type, int id, TimelineController timeline);

    IBattleEffect GetOther(int id);

    IBattleEffect GetBasic(int id);
    IBattleEffect GetSpecial(int id);

    void Dispose(IBattleEffect effect);

    void Dispose(GuardObject guard);

    void DisposeAllEffects();

    void DisposeAllGuards();

    /// <summary>
    /// This overload delivers the guard through callback rather than returning it.
    /// </summary>
    void GetGuardObject(Unit unit, Transform parent, Action<GuardObject> callback);

    List<Round> GetRounds();

    /// <summary>
    /// Yields floats, so it runs as a MovementEffects coroutine.
    /// </summary>
    IEnumerator<float> LoadBattleGround(int mapID);

    void LoadBattleLogicScene(System.Action callback = null);

    void UnloadBattle();

    void DespawnEffects();
  }
}
