/*
 * Defines the JSON shape of a stored battle for Newtonsoft.Json. A battle holds two squads and a
 * list of rounds. Each round holds per-unit snapshots for both sides and a list of turns, and each
 * turn holds state snapshots and actions whose data carry targets and a stats delta. The
 * JsonProperty strings are the wire contract: renaming a C# property is harmless, but changing a
 * key string breaks reading stored or received data. The classes hold no logic, and a missing key
 * leaves a reference property null and a value property at its default.
 */
using System;
using System.Collections.Generic;
using CaldaNex.Data.Squads;
using Newtonsoft.Json;

namespace CaldaNex.Data.Battle
{
    public class BattleData
    {
        [JsonProperty("_id")]
        public Cloudsync.ID Id { get; set; }

        [JsonProperty("maxRoundsReached")]
        public bool MaxRoundsReached { get; set; }

        [JsonProperty("attackingSquad")]
        public Squad AttackingSquad { get; set; }

        [JsonProperty("defendingSquad")]
        public Squad DefendingSquad { get; set; }

        [JsonProperty("rounds")]
        public List<Round> Rounds { get; set; }

        [JsonProperty("battleState")]
        public int BattleState { get; set; }

        [JsonProperty("winningTeam")]
        public int WinningTeam { get; set; }

        [JsonProperty("attackerGrid")]
        public int AttackerGrid { get; set; }

        [JsonProperty("defenderGrid")]
        public int DefenderGrid { get; set; }

        [JsonProperty("usedStates")]
        public List<int> UsedStates { get; set; }

        [JsonProperty("debugData")]
        public DebugBattleData DebugData { get; set; }

        [JsonProperty("reservation")]
        public Reservation Reservation { get; set; }

        /// <summary>
        /// Nullable, so an absent or null expiryDate stays null instead of becoming 0.
        /// </summary>
        [JsonProperty("expiryDate")]
        public long? ExpiryDate { get; set; }

        /// <summary>
        /// Nullable for the same reason as ExpiryDate: a missing createdAt reads as null, not 0.
        /// </summary>
        [JsonProperty("createdAt")]
        public long? CreatedAt { get; set; }

        [JsonProperty("operationData")]
        public OperationData OperationData { get; set; }
    }

    /// <summary>
    /// AttackerUnitsInfo and DefenderUnitsInfo are bound to the singular keys attackerUnitInfo and
    /// defenderUnitInfo.
    /// </summary>
    public class Round
    {
        [JsonProperty("attackerUnitInfo")]
        public List<UnitInfo> AttackerUnitsInfo { get; set; }

        [JsonProperty("defenderUnitInfo")]
        public List<UnitInfo> DefenderUnitsInfo { get; set; }

        [JsonProperty("turns")]
        public List<Turn> Turns { get; set; }

        [JsonProperty("debugData")]
        public RoundDebugData DebugData { get; set; }
    }

    /// <summary>
    /// TeamIndex and UnitIndex form the same team/unit pair used by Target, Action, BattleState and
    /// BattleEntityData to refer to a unit.
    /// </summary>
    public class UnitInfo
    {
        [JsonProperty("teamIndex")]
        public int TeamIndex { get; set; }

        [JsonProperty("unitIndex")]
        public int UnitIndex { get; set; }

        [JsonProperty("row")]
        public int Row { get; set; }

        [JsonProperty("col")]
        public int Col { get; set; }

        [JsonProperty("stats")]
        public Stats Stats { get; set; }

        [JsonProperty("activeStates")]
        public List<int> ActiveStates { get; set; }

        /// <summary>
        /// A string, unlike ActiveStates, which are ints.
        /// </summary>
        [JsonProperty("unitState")]
        public string UnitState { get; set; }

        [JsonProperty("turnTaken")]
        public bool TurnTaken { get; set; }

        [JsonProperty("canAttack")]
        public bool CanAttack { get; set; }

        [JsonProperty("gridTileID")]
        public int GridTileId { get; set; }
    }

    /// <summary>
    /// Every numeric stat is a double, so any stat missing from the JSON reads as 0.0.
    /// </summary>
    public class Stats
    {
        [JsonProperty("health")]
        public double Health { get; set; }

        [JsonProperty("defense")]
        public double Defense { get; set; }

        [JsonProperty("kinetic")]
        public double Kinetic { get; set; }

        [JsonProperty("energy")]
        public double Energy { get; set; }

        [JsonProperty("speed")]
        public double Speed { get; set; }

        /// <summary>
        /// The short keys fcharge and maxFCharge bind to the FusionCharge names.
        /// </summary>
        [JsonProperty("fcharge")]
        public double FusionCharge { get; set; }

        [JsonProperty("fusion")]
        public double Fusion { get; set; }

        [JsonProperty("hitChance")]
        public double HitChance { get; set; }

        [JsonProperty("evadeChance")]
        public double EvadeChance { get; set; }

        [JsonProperty("critChance")]
        public double CritChance { get; set; }

        [JsonProperty("critShield")]
        public double CritShield { get; set; }

        [JsonProperty("critModifier")]
        public double CritModifier { get; set; }

        [JsonProperty("counterChance")]
        public double CounterChance { get; set; }

        [JsonProperty("counterShield")]
        public double CounterShield { get; set; }

        [JsonProperty("counterModifier")]
        public double CounterModifier { get; set; }

        [JsonProperty("damageMultiplier")]
        public double DamageMultiplier { get; set; }

        [JsonProperty("startingFCharge")]
        public double StartingFusionCharge { get; set; }

        [JsonProperty("maxFCharge")]
        public double MaxFusionCharge { get; set; }

        [JsonProperty("maxHealth")]
        public double MaxHealth { get; set; }

        [JsonProperty("fuserGuardCharge")]
        public double FuserGuardCharge { get; set; }

        [JsonProperty("defuserGuardDrain")]
        public double DefuserGuardDrain { get; set; }

        [JsonProperty("isStatsModifier")]
        public bool IsStatsModifier { get; set; }

        [JsonProperty("debugData")]
        public StatsDebugData DebugData { get; set; }
    }

    /// <summary>
    /// TakingTeam and UnitIndex are a team/unit pair like the one in Target.
    /// </summary>
    public class Turn
    {
        [JsonProperty("battleStates")]
        public List<BattleState> BattleStates { get; set; }

        [JsonProperty("takingTeam")]
        public int TakingTeam { get; set; }

        [JsonProperty("unitIndex")]
        public int UnitIndex { get; set; }

        /// <summary>
        /// This is the list that BattleTurnEventData.CreateFromTurn scans to pick one action per
        /// phase.
        /// </summary>
        [JsonProperty("actions")]
        public List<Action> Actions { get; set; }

        /// <summary>
        /// The key turnOutcome binds to TurnOutcomeId and unitAction binds to UnitActionId.
        /// </summary>
        [JsonProperty("turnOutcome")]
        public int TurnOutcomeId { get; set; }

        [JsonProperty("unitAction")]
        public int UnitActionId { get; set; }

        [JsonProperty("startTime")]
        public int StartTime { get; set; }

        [JsonProperty("debugData")]
        public TurnDebugData DebugData { get; set; }

    }

    public class BattleState
    {
        [JsonProperty("teamIndex")]
        public int TeamIndex { get; set; }

        [JsonProperty("unitIndex")]
        public int UnitIndex { get; set; }

        [JsonProperty("states")]
        public List<int> States { get; set; }

        /// <summary>
        /// Nothing here ties the length of this list to that of States.
        /// </summary>
        [JsonProperty("timeLeftOnStates")]
        public List<int> TimeLeftOnStates { get; set; }
    }

    /// <summary>
    /// Data.Id is the value ActionIdHelper classifies. Every lookup in ActionSequenceData and
    /// BattleTurnEventData reads it without a null check, so Data must be present.
    /// </summary>
    public class Action
    {
        [JsonProperty("index")]
        public int Index { get; set; }

        [JsonProperty("teamIndex")]
        public int TeamIndex { get; set; }

        [JsonProperty("unitIndex")]
        public int UnitIndex { get; set; }

        [JsonProperty("actionData")]
        public ActionData Data { get; set; }

        [JsonProperty("used")]
        public bool Used { get; set; }
    }

    public class ActionData
    {
        /// <summary>
        /// The key actionID binds to Id.
        /// </summary>
        [JsonProperty("actionID")]
        public int Id { get; set; }

        [JsonProperty("targets")]
        public List<Target> Targets { get; set; }

        [JsonProperty("statsStructureDelta")]
        public StatsStructureDelta StatsStructureDelta { get; set; }

        [JsonProperty("debugData")]
        public ActionDebugData DebugData { get; set; }
    }

    public class Target
    {
        [JsonProperty("teamIndex")]
        public int TeamIndex { get; set; }

        [JsonProperty("unitIndex")]
        public int UnitIndex { get; set; }
    }

    /// <summary>
    /// Every member is nullable, so an absent key is distinguishable here.
    /// BattleActionEventData.CreateFromAction later collapses null to 0.0 or false.
    /// </summary>
    public class StatsStructureDelta
    {
        [JsonProperty("fusion")]
        public double? Fusion { get; set; }

        [JsonProperty("health")]
        public double? Health { get; set; }

        [JsonProperty("shield")]
        public double? Shield { get; set; }

        /// <summary>
        /// The key crit binds to IsCrit.
        /// </summary>
        [JsonProperty("crit")]
        public bool? IsCrit { get; set; }
    }
}
