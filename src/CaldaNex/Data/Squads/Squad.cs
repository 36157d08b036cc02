using System;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Data.Equipment;
using Newtonsoft.Json;
using UnityEngine;
using JetBrains.Annotations;

namespace CaldaNex.Data.Squads
{
    /// <summary>
    /// The gameSparks squad as an squad object in the game, serialisable and managed by network events
    /// </summary>
    [Serializable]
    [JsonObject]
    public class Squad : ICloneable
    {
        [JsonProperty("index")]
        public int Index;                                                       // the index of the squad in the players squad list

        [JsonProperty("units")]
        public List<Unit> Units { get; set; }                                   // a list of units in the squad

        [JsonProperty("squadName")]
        public string Name { get; set; }                                        // the name of the squad

        [JsonIgnore]
        public Unit SignatureUnit                                               // the squads signature unit
        {
            get
            {
                if (Units == null)
                    return null;
                
                // A null index falls back to 0, so the first unit is tried when no signature index
                // is stored.
                int index = SignatureUnitIndex ?? 0;

                // The lookup goes by each unit's own Index first, because list position and unit
                // index need not match once units are removed or reordered.
                Unit unit            = Units.FirstOrDefault(x => x.Index == index);        // try select unit by declared signature index
                if (unit != null)
                    return unit;

                // Second fallback treats the index as a list position; it is only reached when no
                // unit carries that Index.
                if (index < Units.Count)
                    return Units[index];                                        // try select unit by signature index

                // Last resort returns the first fully equipped unit, or null when none is fully
                // equipped.
                return Units.FirstOrDefault(x => x.IsFullyEquipped);            // try get unit by fully equipped
            }
        }

        [JsonProperty("signatureUnitIndex")]
        public int? SignatureUnitIndex { get; set; }                            // the squads signature unit

        [JsonProperty("instanceID")]
        public string InstanceId { get; set; }                                  // the squads instance ID

        [JsonProperty("isPIBS")]
        public bool? IsPIBS { get; set; }

        /// <summary>
        /// Pilot and Guard slots are skipped, so only the other four slots count towards this flag.
        /// </summary>
        [JsonIgnore]
        public bool HasTempEquipmentIds                                         // true if there are temp equipment IDs
        {
            get
            {
                bool tempIds = false;
                
                // Throws when Units is null, unlike SignatureUnit and the template and battle
                // builders, which guard against it.
                foreach (Unit unit in Units)
                {
                    // The whole list is scanned even after a match; the result is the same, true
                    // if any unit has a matching slot.
                    if (unit.GetItemDataEnumerator().Any(itemData => itemData.HasValue &&
                            !string.IsNullOrEmpty(itemData.Value.EquipmentId) &&
                            itemData.Value.Category != ItemCategory.Pilot &&
                            itemData.Value.Category != ItemCategory.Guard &&
                            itemData.Value.EquipmentId.StartsWith("temp")))
                        tempIds = true;
                }

                return tempIds;
            }
        }

        /// <summary>
        /// InstanceId and IsPIBS are not copied, so a clone has both unset.
        /// </summary>
        public object Clone()                                                   // clone the squad
        {
            var squad = new Squad
            {
                Units               = new List<Unit>(),
                Name                = Name,
                Index               = Index,
                SignatureUnitIndex  = SignatureUnitIndex
            };

            // Each unit is cloned so that slot edits on the copy leave this squad's units
            // untouched.
            foreach (var unit in Units)
                squad.Units.Add(unit.Clone() as Unit);

            return squad;
        }

        /// <summary>
        /// Builds a copy with empty units dropped, special attacks cleared and every equipment ID
        /// cleared, while keeping the item data in each slot.
        /// </summary>
        public Squad GetTemplateSquad()                                         // return a template squad
        {
            List<Unit> tempUnits = new List<Unit>();
            Units?.ForEach(unit =>
            {
                // Units with at least one slot filled are kept, so partly equipped units stay in a
                // template.
                if(!unit.IsNotEquipped)
                    tempUnits.Add(unit.Clone() as Unit);                       // remove unequipped units
            });
            
            tempUnits.ForEach(unit =>
            {
                // This replaces the shared list reference on the clone with null; the source
                // unit's list is not modified.
                unit.SpecialAttackIDs = null;                                   // clear special attack IDs
                unit.ClearEquipmentIds();                                       // clear equipment IDs
            });

            return new Squad                                                    // return a template squad for battle
            {
                Units               = tempUnits,
                Name                = Name,
                Index               = Index,
                SignatureUnitIndex  = SignatureUnitIndex,
                InstanceId          = InstanceId
            };
        }

        /// <summary>
        /// Keeps only units that are fully equipped and have at least one location; InstanceId and
        /// IsPIBS are not carried over.
        /// </summary>
        public Squad GetBattleSquad()                                           // gets a battle squad for sending to server
        {
            List<Unit> tempUnits = new List<Unit>();
            // Clone first, so that nulling special attacks below never touches this squad's units.
            Units?.ForEach(u => tempUnits.Add(u.Clone() as Unit));

            tempUnits.ForEach(u =>
            {
                u.SpecialAttackIDs = null;                                 // clear special attack IDs
            });

            tempUnits.RemoveAll(x =>                                          // remove units with no locations or partial equipment
            {
                // A unit with a null or empty location map is dropped even when all six slots are
                // filled.
                return x.Locations == null || x.Locations.Count == 0 || !x.IsFullyEquipped;
            });

            return new Squad                                                    // return a template squad for battle
            {
                Units               = tempUnits,
                Name                = Name,
                Index               = Index,
                SignatureUnitIndex  = SignatureUnitIndex
            };
        }

        public enum State                                                       // the squad state
        {
            ATTACKING,
            DEFENDING,
            BOTH
        }
        
        [Serializable]
        [JsonObject]
        public class Battle                                                     // the squad object as provided by the battle API, separate for server casting
        {
            public List<Unit> units { get; set; }                               // a list of squad units

            public string eventCode { get; set; }                               // the squad event code for battle requests

            public string squadSetup { get; set; }                              // the squad setup

            public string instanceID { get; set; }                              // the instance ID of the squad

            public int? signatureUnitIndex { get; set; }                        // the squads signature unit

            public bool? isPIBS { get; set; }
            
            public string squadName { get; set; }                               // the name of the squad

            /// <summary>
            /// For a PIBS squad the squad name becomes Name; otherwise the event code is used.
            /// Index is always reset to 0.
            /// </summary>
            public static explicit operator Squad(Battle squad)                 // cast the battle squad to a general squad
            {   
                Squad result = new Squad
                {
                    Name                     = squad.isPIBS == true  ? squad.squadName : squad.eventCode,
                    Index                    = 0,
                    Units                    = new List<Unit>(),
                    SignatureUnitIndex       = squad.signatureUnitIndex
                };
                // Units are added by reference, not cloned, so the result shares them with the
                // battle object; a null units list makes AddRange throw.
                result.Units.AddRange(squad.units);
                return result;
            }
        }
    }
}
