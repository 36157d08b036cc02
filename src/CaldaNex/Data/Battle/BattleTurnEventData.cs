/*
 * Turns a deserialized Turn into per-phase event records. CreateFromTurn picks, for each of six
 * phases, the first action whose id ActionIdHelper assigns to that phase, and CreateFromAction
 * copies that action's id, source unit, targets and stats delta into plain Serializable fields.
 * GetByTurnPhase reads a phase's record back. Start and Finish are always null when built by
 * CreateFromTurn, and any phase without a matching action is null, so callers must null-check each
 * phase.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaldaNex.Data.Battle
{
    [Serializable]
    public class BattleTurnEventData
    {
        public BattleActionEventData StartPhaseActionEventData;
        public BattleActionEventData PreAttackPhaseActionEventData;
        public BattleActionEventData PreDefendPhaseActionEventData;
        public BattleActionEventData AttackPhaseActionEventData;
        public BattleActionEventData DefendPhaseActionEventData;
        public BattleActionEventData PostAttackPhaseActionEventData;
        public BattleActionEventData PostDefendPhaseActionEventData;
        public BattleActionEventData FinishPhaseActionEventData;

        /// <summary>
        /// Returns null for Start and Finish after CreateFromTurn, for phases that had no action,
        /// and for any TurnPhaseType value not listed in the switch.
        /// </summary>
        public BattleActionEventData GetByTurnPhase(TurnPhaseType turnPhase)
        {
            switch (turnPhase)
            {
                case TurnPhaseType.Start:
                    return StartPhaseActionEventData;
                case TurnPhaseType.PreAttack:
                    return PreAttackPhaseActionEventData;
                case TurnPhaseType.PreDefend:
                    return PreDefendPhaseActionEventData;
                case TurnPhaseType.Attack:
                    return AttackPhaseActionEventData;
                case TurnPhaseType.Defend:
                    return DefendPhaseActionEventData;
                case TurnPhaseType.PostAttack:
                    return PostAttackPhaseActionEventData;
                case TurnPhaseType.PostDefend:
                    return PostDefendPhaseActionEventData;
                case TurnPhaseType.Finish:
                    return FinishPhaseActionEventData;
            }

            return null;
        }

        /// <summary>
        /// turn.Actions must be non-null, and every action needs Data because each predicate reads
        /// x.Data.Id. When two actions fall in the same phase, only the earlier one in the list is
        /// kept; for example, two attack ids yield just the first attack.
        /// </summary>
        public static BattleTurnEventData CreateFromTurn(Turn turn)
        {
            BattleTurnEventData turnEventData = new BattleTurnEventData()
            {
                StartPhaseActionEventData = null,
                PreAttackPhaseActionEventData = BattleActionEventData.CreateFromAction(turn.Actions.FirstOrDefault(x => ActionIdHelper.IsPreAttack(x.Data.Id))),
                PreDefendPhaseActionEventData = BattleActionEventData.CreateFromAction(turn.Actions.FirstOrDefault(x => ActionIdHelper.IsPreDefend(x.Data.Id))),
                AttackPhaseActionEventData = BattleActionEventData.CreateFromAction(turn.Actions.FirstOrDefault(x => ActionIdHelper.IsAttack(x.Data.Id))),
                DefendPhaseActionEventData = BattleActionEventData.CreateFromAction(turn.Actions.FirstOrDefault(x => ActionIdHelper.IsDefend(x.Data.Id))),
                PostAttackPhaseActionEventData = BattleActionEventData.CreateFromAction(turn.Actions.FirstOrDefault(x => ActionIdHelper.IsPostAttack(x.Data.Id))),
                PostDefendPhaseActionEventData = BattleActionEventData.CreateFromAction(turn.Actions.FirstOrDefault(x => ActionIdHelper.IsPostDefend(x.Data.Id))),
                FinishPhaseActionEventData = null
            };

            return turnEventData;
        }
    }

    [Serializable]
    public class BattleActionEventData
    {
        public int Id;
        public BattleEntityData SourceEntity;
        public List<BattleEntityData> TargetEntities;
        public StatsDeltaData StatsDelta;

        /// <summary>
        /// A null action returns null, so CreateFromTurn can pass FirstOrDefault's result straight
        /// through for phases with no action.
        /// </summary>
        public static BattleActionEventData CreateFromAction(Action action)
        {
            if (action == null)
            {
                return null;
            }
            BattleActionEventData actionEventData = new BattleActionEventData();
            actionEventData.Id = action.Data.Id;
            actionEventData.SourceEntity = new BattleEntityData()
            {
                TeamIndex = action.TeamIndex,
                UnitIndex = action.UnitIndex,
            };

            // TargetEntities is always a list, and it stays empty when Data.Targets is null, so
            // readers can iterate it without a null check.
            actionEventData.TargetEntities = new List<BattleEntityData>();
            if (action.Data.Targets != null)
            {
                foreach (var actionTarget in action.Data.Targets)
                {
                    var targetEntity = new BattleEntityData()
                    {
                        TeamIndex = actionTarget.TeamIndex,
                        UnitIndex = actionTarget.UnitIndex,
                    };
                    actionEventData.TargetEntities.Add(targetEntity);
                }
            }


            // Absent delta values become 0.0 or false, so a zero HealthValue cannot be told apart
            // from a missing health entry. For example, a delta with only health -12 gives
            // FusionValue 0, HealthValue -12, ShieldValue 0 and IsCrit false.
            if (action.Data.StatsStructureDelta != null)
            {
                actionEventData.StatsDelta = new StatsDeltaData
                {
                    FusionValue = action.Data.StatsStructureDelta.Fusion ?? 0.0,
                    HealthValue = action.Data.StatsStructureDelta.Health ?? 0.0,
                    ShieldValue = action.Data.StatsStructureDelta.Shield ?? 0.0,
                    IsCrit = action.Data.StatsStructureDelta.IsCrit ?? false
                };
            }
            else
            {
                // Unlike TargetEntities, StatsDelta stays null when the action carries no delta.
                actionEventData.StatsDelta = null;
            }

            return actionEventData;
        }
    }

    [Serializable]
    public class BattleEntityData
    {
        public int TeamIndex;
        public int UnitIndex;
    }

    [Serializable]
    public class StatsDeltaData
    {
        public double FusionValue;
        public double HealthValue;
        public double ShieldValue;
        public bool IsCrit;
    }
}
