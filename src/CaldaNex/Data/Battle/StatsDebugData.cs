/*
 * Debug snapshot of a stats structure, identified by ID and studio name and flagged when it is a
 * modifier. It holds the combat values as doubles: defense, kinetic and energy, the hit, evade,
 * crit and counter chances, fusion charge and drain, and a damage multiplier.
 */
namespace CaldaNex.Data.Battle
{
    public class StatsDebugData
    {
        public int statsStructureID { get; set; }
        public string studioName { get; set; }
        public bool isStatsModifier { get; set; }
        public double defense { get; set; }
        public double kinetic { get; set; }
        public double energy { get; set; }
        public double fcharge { get; set; }
        public double hitChance { get; set; }
        public double evadeChance { get; set; }
        public double critChance { get; set; }
        public double critShield { get; set; }
        public double critModifier { get; set; }
        public double counterChance { get; set; }
        public double counterShield { get; set; }
        public double counterModifier { get; set; }

        public double fuserGuardCharge { get; set; }
        public double defuserGuardDrain { get; set; }

        public double damageMultiplier { get; set; }
    }
}
