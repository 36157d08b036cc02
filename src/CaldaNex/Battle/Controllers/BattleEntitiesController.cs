/*
 * Keeps the attacker and defender unit lists of a battle and answers lookups by team and unit
 * index. LoadBattle takes both lists from the first round of the data, so it has to run before
 * GetUnit, and it keeps the round's list objects rather than copies of them.
 */
using System.Collections.Generic;
using CaldaNex.Battle.Interfaces;
using CaldaNex.Data.Battle;
using UnityEngine;
using Zenject;

namespace CaldaNex.Battle.Controllers {
    public class BattleEntitiesController : IBattleEntitiesController {
        public List<UnitInfo> AttackerUnitsInfo { get; private set; }
        public List<UnitInfo> DefenderUnitsInfo { get; private set; }

        [Inject]
        public BattleEntitiesController() {
        }
        /// <summary>
        /// Reads only Rounds[0]; later rounds are ignored, and data with no rounds fails here.
        /// </summary>
        public void LoadBattle(BattleData data) {
            AttackerUnitsInfo = data.Rounds[0].AttackerUnitsInfo;
            DefenderUnitsInfo = data.Rounds[0].DefenderUnitsInfo;
        }

        /// <summary>
        /// An out-of-range unitIndex throws from the list indexer.
        /// </summary>
        public UnitInfo GetUnit(int teamIndex, int unitIndex) {
            return GetTeamUnits(teamIndex)[unitIndex];
        }

        private void OnSetupBattleActionEventReceived(BattleActionEventData data) {
            if (data.StatsDelta == null) {
                return;
            }

            var targetUnit = GetTeamUnits(data.SourceEntity.TeamIndex)
                [data.SourceEntity.UnitIndex];

            targetUnit.Stats.FusionCharge += data.StatsDelta.FusionValue;
            targetUnit.Stats.Health += data.StatsDelta.HealthValue;
            targetUnit.Stats.Defense += data.StatsDelta.ShieldValue;
        }

        
        private void OnBattleActionEventReceived(BattleActionEventData data) {
            Log(data);
        }
        
        /// <summary>
        /// Team index 0 means the attacker list and any other value the defender list, e.g. 1 or -1
        /// both give DefenderUnitsInfo; before LoadBattle either result is null.
        /// </summary>
        private List<UnitInfo> GetTeamUnits(int teamIndex) {
            return teamIndex == 0
                ? AttackerUnitsInfo
                : DefenderUnitsInfo;
        }
        
        private void Log(BattleActionEventData data) {
            if (data.StatsDelta == null) {
                return;
            }
            
            Debug.Log($"Battle Stats changed for team{data.SourceEntity.TeamIndex}, unit{data.SourceEntity.UnitIndex}:\n" +
                      $"Fusion:{data.StatsDelta.FusionValue},"+
                      $"Health: {data.StatsDelta.HealthValue}," +
                      $"Shield:{data.StatsDelta.ShieldValue}");
            
            var unitInfo = GetUnit(data.SourceEntity.TeamIndex, data.SourceEntity.UnitIndex);
            Debug.Log($"Battle Entity stats for team{data.SourceEntity.TeamIndex}, unit{data.SourceEntity.UnitIndex}:\n" +
                      $"Fusion:{unitInfo.Stats.FusionCharge}," +
                      $"Health:{unitInfo.Stats.Health}," +
                      $"Shield:{unitInfo.Stats.Defense},");
        }
    }
}
