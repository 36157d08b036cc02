/*
 * Represents a currency balance as a string-to-long dictionary, with typed properties for credits,
 * sparks, experience and upgrade points. The getters look for the lower-case key, then the
 * upper-case key, and return 0 if neither is present. The + operator merges two balances into a
 * new one with lower-cased keys, and binary minus is built from + and unary negation.
 * CanDoTransaction compares a cost against a current balance, and CalculateWithDelta subtracts the
 * four tracked currencies of a delta from the receiver itself.
 */
using System.Collections.Generic;
using Sirenix.Utilities;

namespace CaldaNex.Data.Common
{
    public class GSBalance : Dictionary<string, long>
    {
        private const string CreditsKey = "credits";
        private const string SparksKey = "sparks";
        private const string ExperienceKey = "xp";
        private const string UpgradePointsKey = "upgradepoints";

        public long Credits
        {
            // Example: a balance holding only {"CREDITS": 40} reads 40, and one holding neither
            // form reads 0; a mixed-case key such as "Credits" is not matched, because the
            // dictionary uses the default case-sensitive comparer.
            get => ContainsKey(CreditsKey) ? this[CreditsKey] : ContainsKey(CreditsKey.ToUpper()) ? this[CreditsKey.ToUpper()] : 0;
            set => CollectionHelper.Set(this, CreditsKey, value);
        }
        
        public long Sparks
        {
            get => ContainsKey(SparksKey) ? this[SparksKey] : ContainsKey(SparksKey.ToUpper()) ? this[SparksKey.ToUpper()] : 0;
            set => CollectionHelper.Set(this, SparksKey, value);
        }
        
        public long Experience
        {
            get => ContainsKey(ExperienceKey) ? this[ExperienceKey] : ContainsKey(ExperienceKey.ToUpper()) ? this[ExperienceKey.ToUpper()] : 0;
            set => CollectionHelper.Set(this, ExperienceKey, value);
        }
        
        public long UpgradePoints
        {
            get => ContainsKey(UpgradePointsKey) ? this[UpgradePointsKey] : ContainsKey(UpgradePointsKey.ToUpper()) ? this[UpgradePointsKey.ToUpper()] : 0;
            set => CollectionHelper.Set(this, UpgradePointsKey, value);
        }

        /// <summary>
        /// Works through the property setters and returns this same instance rather than a new
        /// balance; keys other than the four tracked ones are ignored. Example: credits 100 with a
        /// delta of credits 30 leaves credits 70.
        /// </summary>
        public GSBalance CalculateWithDelta(GSBalance delta)
        {
            Credits -= delta.Credits;
            Sparks -= delta.Sparks;
            Experience -= delta.Experience;
            UpgradePoints -= delta.UpgradePoints;
            return this;
        }

        /// <summary>
        /// Neither operand is changed. Example: {"credits":10} + {"CREDITS":5,"xp":3} gives
        /// {"credits":15,"xp":3}.
        /// </summary>
        public static GSBalance operator +(GSBalance left, GSBalance right)
        {
            GSBalance final = new GSBalance();
            // Add throws if left holds two keys that differ only by case, such as "credits" and
            // "CREDITS", because both lower-case to the same key.
            left.ForEach(x => { final.Add(x.Key.ToLower(), x.Value); });
            foreach (KeyValuePair<string, long> r in right)
            {
                // Looks up the lower-cased key in final, where left's keys are already
                // lower-cased, so the value is added to.
                if (final.ContainsKey(r.Key.ToLower()))
                {
                    CollectionHelper.Set(final, r.Key.ToLower(), final[r.Key.ToLower()] + r.Value);
                }
                else
                {
                    CollectionHelper.Set(final, r.Key.ToLower(), r.Value);
                }
            }

            return final;
        }

        /// <summary>
        /// Keys come out lower-cased as with +, so {"credits":10} - {"Credits":4} gives
        /// {"credits":6}.
        /// </summary>
        public static GSBalance operator -(GSBalance left, GSBalance right)
        {
            return left + -right;
        }

        /// <summary>
        /// Copies every entry into a new balance with its value negated, keeping each key's
        /// original case; the input is left unchanged.
        /// </summary>
        public static GSBalance operator -(GSBalance balance)
        {
            GSBalance final = new GSBalance();
            balance.ForEach(x => { final.Add(x.Key, -x.Value); });
            return final;
        }

        /// <summary>
        /// Returns false at the first cost entry that is larger than what current holds under the
        /// lower-case or else the upper-case form of its key. A currency absent from current fails
        /// only when its cost is positive, and an empty cost returns true. Example: current
        /// {"credits":50} with cost {"Credits":60} fails because 50 &lt; 60.
        /// </summary>
        public static bool CanDoTransaction(GSBalance current, GSBalance cost)
        {
            foreach (KeyValuePair<string, long> pair in cost)
            {
                string lower = pair.Key.ToLower();
                string upper = pair.Key.ToUpper();
                if (current.ContainsKey(lower))
                {
                    if (current[lower] < pair.Value)
                    {
                        return false;
                    }
                }
                else if (current.ContainsKey(upper))
                {
                    if (current[upper] < pair.Value)
                    {
                        return false;
                    }
                }
                else if (pair.Value > 0L)
                {
                    return false;
                }
            }

            return true; 
        }
    }
}
