/*
 * Defines a JSON-mapped item record and its nested Stats class, which carries eighteen nullable
 * float stat fields and has arithmetic and equality operators. Newtonsoft.Json fills GSItem from
 * the keys named in its attributes, and nullable members stay null when a key is missing. The
 * nested classes hold base stats, modifier lists, unlock cost and attribute data. Each Stats
 * operator builds a new instance, so callers can fold a base Stats with modifiers without changing
 * either input. The operators combine only the stat fields and copy statsStructureID, studioName,
 * isStatsModifier and lastUpdated from the left operand.
 */
using System.Collections.Generic;
using CaldaNex.Data.Cloudsync;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace CaldaNex.Data.Equipment
{
    /// <summary>
    /// Because GSItem is a struct, assigning it copies its members. The lists, arrays, Stats and
    /// Attributes objects it holds are reference types, so two copies still share the same
    /// BaseStats, StatsModifiers and CustomAttributes instances, and a change made through one copy
    /// shows in the other. Every int field is nullable, so a key missing from the JSON stays
    /// distinct from an explicit zero.
    /// </summary>
    [System.Serializable]
    [JsonObject]
    public struct GSItem
    {
        /// <summary>
        /// Serialization writes the PropertyName string as the JSON key. Renaming the C# property
        /// leaves the wire format unchanged, while changing PropertyName changes it.
        /// </summary>
        [JsonProperty(PropertyName = "itemID")]
        public int? ItemID { get; set; }

        [JsonProperty(PropertyName = "categoryId")]
        public int? CategoryID { get; set; }

        [JsonProperty(PropertyName = "iconID")]
        public int? IconID { get; set; }

        [JsonProperty(PropertyName = "modelID")]
        public int? ModelID { get; set; }

        [JsonProperty(PropertyName = "nameID")]
        public int? NameID { get; set; }

        [JsonProperty(PropertyName = "descriptionID")]
        public int? DescriptionID { get; set; }

        [JsonProperty(PropertyName = "starRating")]
        public int? StarRating { get; set; }

        /// <summary>
        /// This key spells cumulative with a lowercase c, unlike the property name, and
        /// serialization writes it exactly as spelled here.
        /// </summary>
        [JsonProperty(PropertyName = "maxcumulativeItemsPerInventorySlot")]
        public int? MaxCumulativeItemsPerInventorySlot { get; set; }

        [JsonProperty(PropertyName = "maxCumulativeSlots")]
        public int? MaxCumulativeSlots { get; set; }

        [JsonProperty(PropertyName = "baseStatsID")]
        public int? BaseStatsID { get; set; }

        /// <summary>
        /// StatsModifierIDs holds longs and StatsModifiers holds Stats objects, and they sit under
        /// separate keys. Nothing in this type keeps their lengths or order in step, so code that
        /// pairs them by index has to check both.
        /// </summary>
        [JsonProperty(PropertyName = "statsModifierIDs")]
        public List<long> StatsModifierIDs { get; set; }

        /// <summary>
        /// CanBeNull only informs JetBrains code analysis. Expect null here when the JSON omits the
        /// key or sends null.
        /// </summary>
        [JsonProperty("guardType")]
        [CanBeNull]
        public string GuardType { get; set; }

        [JsonProperty("studioName")]
        [CanBeNull]
        public string StudioName { get; set; }

        /// <summary>
        /// Read with the Stats operators below, this object can be combined with entries from
        /// StatsModifiers; being a reference, it is shared between struct copies.
        /// </summary>
        [JsonProperty(PropertyName = "baseStats")]
        public Stats BaseStats { get; set; }

        /// <summary>
        /// Each modifier is a full Stats object. No operator here reads isStatsModifier, so adding
        /// a modifier and adding a base stat block behave the same way.
        /// </summary>
        [JsonProperty(PropertyName = "statsModifiers")]
        public List<Stats> StatsModifiers { get; set; }

        /// <summary>
        /// The Attributes constructor supplies an empty SpecialAttackIDs array, but
        /// CustomAttributes itself is null when the key is absent, because a struct's default
        /// leaves reference members null.
        /// </summary>
        [JsonProperty(PropertyName = "customAttributes")]
        public Attributes CustomAttributes { get; set; }

        /// <summary>
        /// Has no initializer, so this is null, not an empty array, when the JSON lacks the key.
        /// </summary>
        [JsonProperty(PropertyName = "gridRestrictions")]
        public string[] GridRestrictions { get; set; }

        [JsonProperty(PropertyName = "bionicsSlots")]
        public int? BionicsSlots { get; set; }

        [JsonProperty(PropertyName = "lastUpdated")]
        public long? LastUpdated { get; set; }

        /// <summary>
        /// These members have no JsonProperty attributes, so Newtonsoft maps them under their own
        /// names, itemID and itemCount. Both are non-nullable longs, so a missing key reads as 0.
        /// </summary>
        public class UnlockDetailsCost
        {

            public long itemID { get; set; }

            public long itemCount { get; set; }
        }

        /// <summary>
        /// NullValueHandling.Ignore leaves the key out when UnlockCost is null on write, and it
        /// skips a JSON null on read, so the property keeps its current value.
        /// DefaultValueHandling.Ignore also drops the key when the value equals the type default,
        /// which for a class is null.
        /// </summary>
        [JsonProperty("unlockCost", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public UnlockDetailsCost UnlockCost { get; set; }

        /// <summary>
        /// No member carries a JsonProperty attribute, so each property name is its JSON key as
        /// written. The eighteen float? fields from health to damageMultiplier are the values every
        /// operator combines. statsStructureID, studioName, isStatsModifier and lastUpdated are
        /// copied from the left operand, and _id is set by no operator.
        /// </summary>
        [System.Serializable]
        [JsonObject]
        public class Stats : ISyncType
        {
            /// <summary>
            /// No operator below assigns _id, so every arithmetic result leaves it at its default.
            /// </summary>
            public ID _id { get; set; }

            public int? statsStructureID { get; set; }

            public string studioName{get;set;}

            public bool? isStatsModifier { get; set; }

            /// <summary>
            /// A null stat means the value is absent. Most operators read it as 0, but
            /// Stats-by-Stats multiplication keeps null, and equality treats null and 0 as
            /// different values.
            /// </summary>
            public float? health { get; set; }

            public float? defense { get; set; }

            public float? kinetic { get; set; }

            public float? energy { get; set; }

            public float? speed { get; set; }

            public float? fcharge { get; set; }

            public float? fusion { get; set; }

            public float? hitChance { get; set; }

            public float? evadeChance { get; set; }

            public float? critChance { get; set; }

            public float? critShield { get; set; }

            public float? critModifier { get; set; }

            public float? counterChance { get; set; }

            public float? counterShield { get; set; }

            public float? counterModifier { get; set; }

            public float? fuserGuardCharge { get; set; }

            public float? defuserGuardDrain { get; set; }
            
            /// <summary>
            /// damageMultiplier is combined like every other stat. The + operator adds it and
            /// scalar * scales it, so summing two entries that each hold 1.0 gives 2.0, not 1.0.
            /// </summary>
            public float? damageMultiplier { get; set; }

            /// <summary>
            /// Results copy lastUpdated from the left operand only, and the right operand's value
            /// is dropped.
            /// </summary>
            public long? lastUpdated { get; set; }

            #region Operator Overrides

            /// <summary>
            /// Adds stat by stat and treats a null on either side as 0, so all eighteen stat fields
            /// in the result are non-null. For example, left.health 10 and right.health null give
            /// 10, and left.speed null and right.speed 2.5 give 2.5. Both operands must be
            /// non-null, because the initializer reads members of each. Since metadata comes from
            /// left, a + b and b + a have equal stats but can differ in studioName and the other
            /// copied fields.
            /// </summary>
            public static Stats operator +(Stats left, Stats right)
            {
                // Builds a fresh instance and changes neither operand, so a running total has to
                // be reassigned, as in total = total + m.
                var result = new Stats
                {
                    statsStructureID = left.statsStructureID,
                    studioName = left.studioName,
                    isStatsModifier = left.isStatsModifier,
                    health = (left.health ?? 0) + (right.health ?? 0),
                    defense = (left.defense ?? 0) + (right.defense ?? 0),
                    kinetic = (left.kinetic ?? 0) + (right.kinetic ?? 0),
                    energy = (left.energy ?? 0) + (right.energy ?? 0),
                    speed = (left.speed ?? 0) + (right.speed ?? 0),
                    fcharge = (left.fcharge ?? 0) + (right.fcharge ?? 0),
                    fusion = (left.fusion ?? 0) + (right.fusion ?? 0),
                    hitChance = (left.hitChance ?? 0) + (right.hitChance ?? 0),
                    evadeChance = (left.evadeChance ?? 0) + (right.evadeChance ?? 0),
                    critChance = (left.critChance ?? 0) + (right.critChance ?? 0),
                    critShield = (left.critShield ?? 0) + (right.critShield ?? 0),
                    critModifier = (left.critModifier ?? 0) + (right.critModifier ?? 0),
                    counterChance = (left.counterChance ?? 0) + (right.counterChance ?? 0),
                    counterShield = (left.counterShield ?? 0) + (right.counterShield ?? 0),
                    counterModifier = (left.counterModifier ?? 0) + (right.counterModifier ?? 0),
                    fuserGuardCharge = (left.fuserGuardCharge ?? 0) + (right.fuserGuardCharge ?? 0),
                    defuserGuardDrain = (left.defuserGuardDrain ?? 0) + (right.defuserGuardDrain ?? 0),
                    damageMultiplier = (left.damageMultiplier ?? 0) + (right.damageMultiplier ?? 0),
                    lastUpdated = left.lastUpdated
                };
                return result;
            }

            /// <summary>
            /// Subtracts right from left per stat, with nulls read as 0, so subtracting from a
            /// missing value goes negative: left.health null and right.health 5 give -5. Up to
            /// float rounding, (a + b) - b restores a's non-null stats. A field that was null in a
            /// comes back as 0, and == counts 0 as unequal to null.
            /// </summary>
            public static Stats operator -(Stats left, Stats right)
            {
                var result = new Stats
                {
                    statsStructureID = left.statsStructureID,
                    studioName = left.studioName,
                    isStatsModifier = left.isStatsModifier,
                    health = (left.health ?? 0) - (right.health ?? 0),
                    defense = (left.defense ?? 0) - (right.defense ?? 0),
                    kinetic = (left.kinetic ?? 0) - (right.kinetic ?? 0),
                    energy = (left.energy ?? 0) - (right.energy ?? 0),
                    speed = (left.speed ?? 0) - (right.speed ?? 0),
                    fcharge = (left.fcharge ?? 0) - (right.fcharge ?? 0),
                    fusion = (left.fusion ?? 0) - (right.fusion ?? 0),
                    hitChance = (left.hitChance ?? 0) - (right.hitChance ?? 0),
                    evadeChance = (left.evadeChance ?? 0) - (right.evadeChance ?? 0),
                    critChance = (left.critChance ?? 0) - (right.critChance ?? 0),
                    critShield = (left.critShield ?? 0) - (right.critShield ?? 0),
                    critModifier = (left.critModifier ?? 0) - (right.critModifier ?? 0),
                    counterChance = (left.counterChance ?? 0) - (right.counterChance ?? 0),
                    counterShield = (left.counterShield ?? 0) - (right.counterShield ?? 0),
                    counterModifier = (left.counterModifier ?? 0) - (right.counterModifier ?? 0),
                    fuserGuardCharge = (left.fuserGuardCharge ?? 0) - (right.fuserGuardCharge ?? 0),
                    defuserGuardDrain = (left.defuserGuardDrain ?? 0) - (right.defuserGuardDrain ?? 0),
                    damageMultiplier = (left.damageMultiplier ?? 0) - (right.damageMultiplier ?? 0),
                    lastUpdated = left.lastUpdated
                };
                return result;
            }

            /// <summary>
            /// Adds the same scalar to all eighteen stats, including null ones, which become the
            /// scalar itself. For example, speed null plus 2 gives 2, and health 10 plus 2 gives
            /// 12. No overload takes the Stats on the right, so 2 + stats does not compile.
            /// </summary>
            public static Stats operator +(Stats left, float right)
            {
                var result = new Stats
                {
                    statsStructureID = left.statsStructureID,
                    studioName = left.studioName,
                    isStatsModifier = left.isStatsModifier,
                    health = (left.health ?? 0.0f) + right,
                    defense = (left.defense ?? 0.0f) + right,
                    kinetic = (left.kinetic ?? 0.0f) + right,
                    energy = (left.energy ?? 0.0f) + right,
                    speed = (left.speed ?? 0.0f) + right,
                    fcharge = (left.fcharge ?? 0.0f) + right,
                    fusion = (left.fusion ?? 0.0f) + right,
                    hitChance = (left.hitChance ?? 0.0f) + right,
                    evadeChance = (left.evadeChance ?? 0.0f) + right,
                    critChance = (left.critChance ?? 0.0f) + right,
                    critShield = (left.critShield ?? 0.0f) + right,
                    critModifier = (left.critModifier ?? 0.0f) + right,
                    counterChance = (left.counterChance ?? 0.0f) + right,
                    counterShield = (left.counterShield ?? 0.0f) + right,
                    counterModifier = (left.counterModifier ?? 0.0f) + right,
                    fuserGuardCharge = (left.fuserGuardCharge ?? 0.0f) + right,
                    defuserGuardDrain = (left.defuserGuardDrain ?? 0.0f) + right,
                    damageMultiplier = (left.damageMultiplier ?? 0.0f) + right,
                    lastUpdated = left.lastUpdated
                };
                return result;
            }

            /// <summary>
            /// Converts the int to float for each sum, so stats + 3 gives the same values as stats
            /// + 3f, and null stats become 3.
            /// </summary>
            public static Stats operator +(Stats left, int right)
            {
                var result = new Stats
                {
                    statsStructureID = left.statsStructureID,
                    studioName = left.studioName,
                    isStatsModifier = left.isStatsModifier,
                    health = (left.health ?? 0.0f) + right,
                    defense = (left.defense ?? 0.0f) + right,
                    kinetic = (left.kinetic ?? 0.0f) + right,
                    energy = (left.energy ?? 0.0f) + right,
                    speed = (left.speed ?? 0.0f) + right,
                    fcharge = (left.fcharge ?? 0.0f) + right,
                    fusion = (left.fusion ?? 0.0f) + right,
                    hitChance = (left.hitChance ?? 0.0f) + right,
                    evadeChance = (left.evadeChance ?? 0.0f) + right,
                    critChance = (left.critChance ?? 0.0f) + right,
                    critShield = (left.critShield ?? 0.0f) + right,
                    critModifier = (left.critModifier ?? 0.0f) + right,
                    counterChance = (left.counterChance ?? 0.0f) + right,
                    counterShield = (left.counterShield ?? 0.0f) + right,
                    counterModifier = (left.counterModifier ?? 0.0f) + right,
                    fuserGuardCharge = (left.fuserGuardCharge ?? 0.0f) + right,
                    defuserGuardDrain = (left.defuserGuardDrain ?? 0.0f) + right,
                    damageMultiplier = (left.damageMultiplier ?? 0.0f) + right,
                    lastUpdated = left.lastUpdated
                };
                return result;
            }

            /// <summary>
            /// Unlike every other arithmetic operator here, this multiplies the raw nullable values
            /// without ?? 0, so a stat that is null on either side stays null in the result. For
            /// example, health 4 times 1.5 gives 6, but health 4 times null gives null. A
            /// multiplier Stats needs every stat it should keep set; a value of 1 leaves the other
            /// side's stat unchanged. A null carried forward is read as 0 by a later + or -.
            /// </summary>
            public static Stats operator *(Stats left, Stats right)
            {
                var result = new Stats
                {
                    statsStructureID = left.statsStructureID,
                    studioName = left.studioName,
                    isStatsModifier = left.isStatsModifier,
                    health = left.health * right.health,
                    defense = left.defense * right.defense,
                    kinetic = left.kinetic * right.kinetic,
                    energy = left.energy * right.energy,
                    speed = left.speed * right.speed,
                    fcharge = left.fcharge * right.fcharge,
                    fusion = left.fusion * right.fusion,
                    hitChance = left.hitChance * right.hitChance,
                    evadeChance = left.evadeChance * right.evadeChance,
                    critChance = left.critChance * right.critChance,
                    critShield = left.critShield * right.critShield,
                    critModifier = left.critModifier * right.critModifier,
                    counterChance = left.counterChance * right.counterChance,
                    counterShield = left.counterShield * right.counterShield,
                    counterModifier = left.counterModifier * right.counterModifier,
                    fuserGuardCharge = left.fuserGuardCharge * right.fuserGuardCharge,
                    defuserGuardDrain = left.defuserGuardDrain * right.defuserGuardDrain,
                    damageMultiplier = left.damageMultiplier * right.damageMultiplier,
                    lastUpdated = left.lastUpdated
                };
                return result;
            }

            /// <summary>
            /// Scales every stat by an integer and reads null as 0, so null fields become 0 instead
            /// of staying null. For example, health 7 times 3 gives 21, and speed null gives 0.
            /// </summary>
            public static Stats operator *(Stats left, int right)
            {
                var result = new Stats
                {
                    statsStructureID = left.statsStructureID,
                    studioName = left.studioName,
                    isStatsModifier = left.isStatsModifier,
                    health = (left.health ?? 0.0f) * right,
                    defense = (left.defense ?? 0.0f) * right,
                    kinetic = (left.kinetic ?? 0.0f) * right,
                    energy = (left.energy ?? 0.0f) * right,
                    speed = (left.speed ?? 0.0f) * right,
                    fcharge = (left.fcharge ?? 0.0f) * right,
                    fusion = (left.fusion ?? 0.0f) * right,
                    hitChance = (left.hitChance ?? 0.0f) * right,
                    evadeChance = (left.evadeChance ?? 0.0f) * right,
                    critChance = (left.critChance ?? 0.0f) * right,
                    critShield = (left.critShield ?? 0.0f) * right,
                    critModifier = (left.critModifier ?? 0.0f) * right,
                    counterChance = (left.counterChance ?? 0.0f) * right,
                    counterShield = (left.counterShield ?? 0.0f) * right,
                    counterModifier = (left.counterModifier ?? 0.0f) * right,
                    fuserGuardCharge = (left.fuserGuardCharge ?? 0.0f) * right,
                    defuserGuardDrain = (left.defuserGuardDrain ?? 0.0f) * right,
                    damageMultiplier = (left.damageMultiplier ?? 0.0f) * right,
                    lastUpdated = left.lastUpdated
                };
                return result;
            }

            /// <summary>
            /// Works like the int overload but with a float factor. Multiplying by 0.5f halves each
            /// stat, and a factor of 1f turns nulls into 0 while leaving the other values
            /// unchanged.
            /// </summary>
            public static Stats operator *(Stats left, float right)
            {
                var result = new Stats
                {
                    statsStructureID = left.statsStructureID,
                    studioName = left.studioName,
                    isStatsModifier = left.isStatsModifier,
                    health = (left.health ?? 0.0f) * right,
                    defense = (left.defense ?? 0.0f) * right,
                    kinetic = (left.kinetic ?? 0.0f) * right,
                    energy = (left.energy ?? 0.0f) * right,
                    speed = (left.speed ?? 0.0f) * right,
                    fcharge = (left.fcharge ?? 0.0f) * right,
                    fusion = (left.fusion ?? 0.0f) * right,
                    hitChance = (left.hitChance ?? 0.0f) * right,
                    evadeChance = (left.evadeChance ?? 0.0f) * right,
                    critChance = (left.critChance ?? 0.0f) * right,
                    critShield = (left.critShield ?? 0.0f) * right,
                    critModifier = (left.critModifier ?? 0.0f) * right,
                    counterChance = (left.counterChance ?? 0.0f) * right,
                    counterShield = (left.counterShield ?? 0.0f) * right,
                    counterModifier = (left.counterModifier ?? 0.0f) * right,
                    fuserGuardCharge = (left.fuserGuardCharge ?? 0.0f) * right,
                    defuserGuardDrain = (left.defuserGuardDrain ?? 0.0f) * right,
                    damageMultiplier = (left.damageMultiplier ?? 0.0f) * right,
                    lastUpdated = left.lastUpdated
                };
                return result;
            }

            /// <summary>
            /// This is the scalar-first form of int multiplication. The parameter named right is
            /// the left-hand operand in 3 * stats, and the result matches stats * 3, including
            /// metadata taken from the Stats operand.
            /// </summary>
            public static Stats operator *(int right, Stats left)
            {
                var result = new Stats
                {
                    statsStructureID = left.statsStructureID,
                    studioName = left.studioName,
                    isStatsModifier = left.isStatsModifier,
                    health = (left.health ?? 0.0f) * right,
                    defense = (left.defense ?? 0.0f) * right,
                    kinetic = (left.kinetic ?? 0.0f) * right,
                    energy = (left.energy ?? 0.0f) * right,
                    speed = (left.speed ?? 0.0f) * right,
                    fcharge = (left.fcharge ?? 0.0f) * right,
                    fusion = (left.fusion ?? 0.0f) * right,
                    hitChance = (left.hitChance ?? 0.0f) * right,
                    evadeChance = (left.evadeChance ?? 0.0f) * right,
                    critChance = (left.critChance ?? 0.0f) * right,
                    critShield = (left.critShield ?? 0.0f) * right,
                    critModifier = (left.critModifier ?? 0.0f) * right,
                    counterChance = (left.counterChance ?? 0.0f) * right,
                    counterShield = (left.counterShield ?? 0.0f) * right,
                    counterModifier = (left.counterModifier ?? 0.0f) * right,
                    fuserGuardCharge = (left.fuserGuardCharge ?? 0.0f) * right,
                    defuserGuardDrain = (left.defuserGuardDrain ?? 0.0f) * right,
                    damageMultiplier = (left.damageMultiplier ?? 0.0f) * right,
                    lastUpdated = left.lastUpdated
                };
                return result;
            }

            /// <summary>
            /// This is the scalar-first float form. 0.5f * stats gives the same stats and metadata
            /// as stats * 0.5f, with null fields becoming 0.
            /// </summary>
            public static Stats operator *(float right, Stats left)
            {
                var result = new Stats
                {
                    statsStructureID = left.statsStructureID,
                    studioName = left.studioName,
                    isStatsModifier = left.isStatsModifier,
                    health = (left.health ?? 0.0f) * right,
                    defense = (left.defense ?? 0.0f) * right,
                    kinetic = (left.kinetic ?? 0.0f) * right,
                    energy = (left.energy ?? 0.0f) * right,
                    speed = (left.speed ?? 0.0f) * right,
                    fcharge = (left.fcharge ?? 0.0f) * right,
                    fusion = (left.fusion ?? 0.0f) * right,
                    hitChance = (left.hitChance ?? 0.0f) * right,
                    evadeChance = (left.evadeChance ?? 0.0f) * right,
                    critChance = (left.critChance ?? 0.0f) * right,
                    critShield = (left.critShield ?? 0.0f) * right,
                    critModifier = (left.critModifier ?? 0.0f) * right,
                    counterChance = (left.counterChance ?? 0.0f) * right,
                    counterShield = (left.counterShield ?? 0.0f) * right,
                    counterModifier = (left.counterModifier ?? 0.0f) * right,
                    fuserGuardCharge = (left.fuserGuardCharge ?? 0.0f) * right,
                    defuserGuardDrain = (left.defuserGuardDrain ?? 0.0f) * right,
                    damageMultiplier = (left.damageMultiplier ?? 0.0f) * right,
                    lastUpdated = left.lastUpdated
                };
                return result;
            }

            /// <summary>
            /// Divides each stat by an integer in float arithmetic, because the numerator is a
            /// float, so health 7 / 2 gives 3.5, not 3. A zero divisor is not checked here and
            /// follows IEEE float rules: nonzero stats become positive or negative infinity, and
            /// null or zero stats become NaN.
            /// </summary>
            public static Stats operator /(Stats left, int right)
            {
                var result = new Stats
                {
                    statsStructureID = left.statsStructureID,
                    studioName = left.studioName,
                    isStatsModifier = left.isStatsModifier,
                    health = (left.health ?? 0) / right,
                    defense = (left.defense ?? 0) / right,
                    kinetic = (left.kinetic ?? 0) / right,
                    energy = (left.energy ?? 0) / right,
                    speed = (left.speed ?? 0) / right,
                    fcharge = (left.fcharge ?? 0) / right,
                    fusion = (left.fusion ?? 0) / right,
                    hitChance = (left.hitChance ?? 0) / right,
                    evadeChance = (left.evadeChance ?? 0) / right,
                    critChance = (left.critChance ?? 0) / right,
                    critShield = (left.critShield ?? 0) / right,
                    critModifier = (left.critModifier ?? 0) / right,
                    counterChance = (left.counterChance ?? 0) / right,
                    counterShield = (left.counterShield ?? 0) / right,
                    counterModifier = (left.counterModifier ?? 0) / right,
                    fuserGuardCharge = (left.fuserGuardCharge ?? 0) / right,
                    defuserGuardDrain = (left.defuserGuardDrain ?? 0) / right,
                    damageMultiplier = (left.damageMultiplier ?? 0) / right,
                    lastUpdated = left.lastUpdated
                };
                return result;
            }

            /// <summary>
            /// Takes a float divisor, with the same null-as-0 and zero-divisor behaviour as the int
            /// overload. An argument whose static type is plain float binds here rather than to the
            /// float? overload below, so the near-zero substitution there does not apply.
            /// </summary>
            public static Stats operator /(Stats left, float right)
            {
                var result = new Stats
                {
                    statsStructureID = left.statsStructureID,
                    studioName = left.studioName,
                    isStatsModifier = left.isStatsModifier,
                    health = (left.health ?? 0) / right,
                    defense = (left.defense ?? 0) / right,
                    kinetic = (left.kinetic ?? 0) / right,
                    energy = (left.energy ?? 0) / right,
                    speed = (left.speed ?? 0) / right,
                    fcharge = (left.fcharge ?? 0) / right,
                    fusion = (left.fusion ?? 0) / right,
                    hitChance = (left.hitChance ?? 0) / right,
                    evadeChance = (left.evadeChance ?? 0) / right,
                    critChance = (left.critChance ?? 0) / right,
                    critShield = (left.critShield ?? 0) / right,
                    critModifier = (left.critModifier ?? 0) / right,
                    counterChance = (left.counterChance ?? 0) / right,
                    counterShield = (left.counterShield ?? 0) / right,
                    counterModifier = (left.counterModifier ?? 0) / right,
                    fuserGuardCharge = (left.fuserGuardCharge ?? 0) / right,
                    defuserGuardDrain = (left.defuserGuardDrain ?? 0) / right,
                    damageMultiplier = (left.damageMultiplier ?? 0) / right,
                    lastUpdated = left.lastUpdated
                };
                return result;
            }

            /// <summary>
            /// Only this overload guards the divisor. A null divisor, or one whose magnitude is
            /// below 0.001, is replaced by 1, which makes the result a copy of left's stats with
            /// nulls turned into 0. For example, health 8 divided by 0.0005 gives 8, by 0.002 gives
            /// 4000, and by null gives 8. A negative divisor with magnitude of at least 0.001 is
            /// used as given.
            /// </summary>
            public static Stats operator /(Stats left, float? right)
            {
                // Once replaced, the divisor is non-null, and each numerator is non-null after ??
                // 0, so every lifted quotient below has a value.
                if (right == null || System.Math.Abs(right.Value) < 0.001f)
                    right = 1f;

                var result = new Stats
                {
                    statsStructureID = left.statsStructureID,
                    studioName = left.studioName,
                    isStatsModifier = left.isStatsModifier,
                    health = (left.health ?? 0) / right,
                    defense = (left.defense ?? 0) / right,
                    kinetic = (left.kinetic ?? 0) / right,
                    energy = (left.energy ?? 0) / right,
                    speed = (left.speed ?? 0) / right,
                    fcharge = (left.fcharge ?? 0) / right,
                    fusion = (left.fusion ?? 0) / right,
                    hitChance = (left.hitChance ?? 0) / right,
                    evadeChance = (left.evadeChance ?? 0) / right,
                    critChance = (left.critChance ?? 0) / right,
                    critShield = (left.critShield ?? 0) / right,
                    critModifier = (left.critModifier ?? 0) / right,
                    counterChance = (left.counterChance ?? 0) / right,
                    counterShield = (left.counterShield ?? 0) / right,
                    counterModifier = (left.counterModifier ?? 0) / right,
                    fuserGuardCharge = (left.fuserGuardCharge ?? 0) / right,
                    defuserGuardDrain = (left.defuserGuardDrain ?? 0) / right,
                    damageMultiplier = (left.damageMultiplier ?? 0) / right,
                    lastUpdated = left.lastUpdated
                };
                return result;
            }

            /// <summary>
            /// Defined through ==, so it uses the same field set and the same null and NaN rules.
            /// </summary>
            public static bool operator !=(Stats left, Stats right) => !(left == right);

            /// <summary>
            /// Compares only the eighteen stat fields and ignores _id, statsStructureID,
            /// studioName, isStatsModifier and lastUpdated, so records from different studios with
            /// equal stats compare equal. Nullable comparison counts null as unequal to 0. Float
            /// NaN is unequal to itself, so a Stats holding NaN is not even == to itself.
            /// </summary>
            public static bool operator ==(Stats left, Stats right)
            {
                // ReferenceEquals avoids calling this overloaded == recursively. Two null
                // references are equal, and a single null is not.
                if (ReferenceEquals(left, null))
                    return ReferenceEquals(right, null);
                if (ReferenceEquals(right, null))
                    return false;

                // Floats are compared exactly, so values built in a different order, such as (a +
                // b) + c and a + (b + c), can differ in the last bit and then compare unequal.
                if (left.health != right.health) return false;
                if (left.defense != right.defense) return false;
                if (left.kinetic != right.kinetic) return false;
                if (left.energy != right.energy) return false;
                if (left.speed != right.speed) return false;
                if (left.fcharge != right.fcharge) return false;
                if (left.fusion != right.fusion) return false;
                if (left.hitChance != right.hitChance) return false;
                if (left.evadeChance != right.evadeChance) return false;
                if (left.critChance != right.critChance) return false;
                if (left.critShield != right.critShield) return false;
                if (left.critModifier != right.critModifier) return false;
                if (left.counterChance != right.counterChance) return false;
                if (left.counterShield != right.counterShield) return false;
                if (left.counterModifier != right.counterModifier) return false;
                if (left.fuserGuardCharge != right.fuserGuardCharge) return false;
                if (left.defuserGuardDrain != right.defuserGuardDrain) return false;
                if (left.damageMultiplier != right.damageMultiplier) return false;

                return true;
            }
            #endregion
        }

        /// <summary>
        /// Pairs a Stats value with an integer index. These are public fields rather than
        /// properties, and Newtonsoft serializes public fields by default under the keys unitIndex
        /// and stats.
        /// </summary>
        [System.Serializable]
        [JsonObject]
        public class UnitIndexStatsData
        {
            public int unitIndex;
            /// <summary>
            /// Has no initializer, so this is null until it is assigned or read from JSON.
            /// </summary>
            public Stats stats;
        }

        /// <summary>
        /// Holds the special attack ID list under the key specialAttackIDs.
        /// </summary>
        [System.Serializable]
        [JsonObject]
        public class Attributes
        {
            [JsonProperty(PropertyName = "specialAttackIDs")] public int[] SpecialAttackIDs { get; set; }

            /// <summary>
            /// Newtonsoft calls this constructor before filling properties, so a JSON object
            /// without specialAttackIDs leaves an empty array rather than null. An explicit null in
            /// the JSON still overwrites the array with null.
            /// </summary>
            public Attributes()
            {
                SpecialAttackIDs = new int[0];
            }
        }
    }
}
