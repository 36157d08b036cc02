/*
 * Models one squad unit with six optional equipment slots (pilot, guard, weapon, core, sensor,
 * armour), a location map, special attack ids and stats. The equip checks only test which slots
 * are null. All six set means fully equipped, none set means not equipped, and anything between
 * means partially equipped; GetEquippedState picks among these in that order. Category lookup and
 * assignment map an ItemCategory onto one of the six properties. ClearEquipmentIds and
 * CopyEquipmentIds rewrite only the EquipmentId inside slots that already hold an item, so empty
 * slots stay empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Data.Equipment;
using Newtonsoft.Json;
using UnityEngine.Serialization;

namespace CaldaNex.Data.Squads
{
    [Serializable]
    [JsonObject]
    public class Unit : ICloneable
    {
        [JsonProperty("unitIndex")]
        public int Index { get; set; }                                          // the unit index in the squad

        [JsonProperty("guardID")]
        public ItemData? Guard { get; set; }                                    // the guard data

        [JsonProperty("pilotID")]
        public ItemData? Pilot { get; set; }                                    // the pilot data

        [JsonProperty("weaponID")]
        public ItemData? Weapon { get; set; }                                   // the weapon data

        [JsonProperty("armourID")]
        public ItemData? Armor { get; set; }                                    // the armor data

        [JsonProperty("coreID")]
        public ItemData? Core { get; set; }                                     // the core data

        [JsonProperty("sensorID")]
        public ItemData? Sensor { get; set; }                                   // the sensor data

        [JsonProperty("specialAttackIDs")]
        public List<int> SpecialAttackIDs { get; set; }
        
        /// <summary>
        /// JsonProperty makes Newtonsoft.Json include this private field under the key
        /// locationData, while the public Locations wrapper is JsonIgnore'd.
        /// </summary>
        [JsonProperty("locationData")]                                          // a point there the unit should be placed
        private Dictionary<int, Location> _locationData;

        [JsonIgnore]
        public Dictionary<int, Location> Locations { get { return _locationData; } set { _locationData = value; } }

        [JsonIgnore]
        public float StarRating                                                 // composite of all item ratings
        {
            get
            {
                // The enumerator always yields six entries, so an empty slot or a missing star
                // rating counts as 0 and the average always divides by six; for example, ratings 5
                // and 4 with four empty slots give 9 / 6 = 1.5.
                var ratings = this.GetItemDataEnumerator()
                    .Select(x => x.HasValue ? x.Value.GameItemData.StarRating ?? 0 : 0)
                    .ToList();
                
                if (ratings.Count != 0)
                    return (float)ratings.Average();
                return 0;
            }
        }

        [JsonProperty("stats")]
        public GSItem.Stats Stats { get; set; }                                 // all the aggregated stats for the squad
        
        [JsonIgnore]
        public bool IsFullyEquipped                                             // whether the unit is fully equipped
        {
            get
            {
                // A single null slot fails the check, so the order of these tests does not change
                // the result.
                if (Pilot == null)
                    return false;
                if (Guard == null)
                    return false;
                if (Weapon == null)
                    return false;
                if (Core == null)
                    return false;
                if (Sensor == null)
                    return false;
                if (Armor == null)
                    return false;

                return true;
            }
        }

        [JsonIgnore]
        public bool IsPartiallyEquipped                                         // whether the unit is partially equipped
        {
            get
            {
                // Counts the set slots: 3 set gives true, while 0 or 6 set gives false, which
                // keeps this exclusive with IsNotEquipped and IsFullyEquipped.
                int validEquipSlots = 0;
                
                if (Pilot != null)
                    ++validEquipSlots;
                if (Guard != null)
                    ++validEquipSlots;
                if (Weapon != null)
                    ++validEquipSlots;
                if (Core != null)
                    ++validEquipSlots;
                if (Sensor != null)
                    ++validEquipSlots;
                if (Armor != null)
                    ++validEquipSlots;

                return validEquipSlots > 0 && validEquipSlots != 6;
            }
        }

        [JsonIgnore]
        public bool IsNotEquipped                                               // whether the unit is not equipped with any equipment
        {
            get
            {
                if (Pilot != null)
                    return false;
                if (Guard != null)
                    return false;
                if (Weapon != null)
                    return false;
                if (Core != null)
                    return false;
                if (Sensor != null)
                    return false;
                if (Armor != null)
                    return false;

                return true;
            }
        }
        
        /// <summary>
        /// Starts with an empty location map and an empty attack list, so a newly built unit can be
        /// added to without null checks.
        /// </summary>
        public Unit()                                                           // constructor
        {
            _locationData = new Dictionary<int, Location>();
            SpecialAttackIDs = new List<int>();
        }
        
        public void ClearEquipmentIds()                                         // clear all the equipment IDs
        {
            Armor = SetItemId(Armor, null);
            Core = SetItemId(Core, null);
            Guard = SetItemId(Guard, null);
            Pilot = SetItemId(Pilot, null);
            Sensor = SetItemId(Sensor, null);
            Weapon = SetItemId(Weapon, null);
        }

        public void CopyEquipmentIds(Unit unit)                                 // copy the equipment IDs from another unit
        {
            // If the source slot is empty, this slot's EquipmentId becomes null. If this slot is
            // empty, it stays null even when the source has an item.
            Armor = SetItemId(Armor, unit.Armor?.EquipmentId);
            Core = SetItemId(Core, unit.Core?.EquipmentId);
            Guard = SetItemId(Guard, unit.Guard?.EquipmentId);
            Pilot = SetItemId(Pilot, unit.Pilot?.EquipmentId);
            Sensor = SetItemId(Sensor, unit.Sensor?.EquipmentId);
            Weapon = SetItemId(Weapon, unit.Weapon?.EquipmentId);
        }

        /// <summary>
        /// ItemData sits in a Nullable, so .Value is a copy. The copy's EquipmentId is changed and
        /// the copy is returned, which means callers must assign the result back for the change to
        /// stick. A null slot stays null.
        /// </summary>
        private ItemData? SetItemId(ItemData? itemData, string value)       // set the item id
        {
            if (itemData == null)
                return null;

            var data = itemData.Value;
            data.EquipmentId = value;

            return data;
        }
        
        /// <summary>
        /// Newtonsoft.Json calls ShouldSerialize followed by a member name to decide whether to
        /// write that member; this method always returns false.
        /// </summary>
        public bool ShouldSerializeLocations()                                  // return whether to serialize the locations
        {
            return false;
        }

        public bool ShouldSpecialAttackIDs()                                    // whether to serialise the special attack IDs
        {
            return false;
        }

        public EquippedState GetEquippedState()                                 // return the current equipped state of the unit
        {
            // Fully equipped is checked first, then partially equipped. Partial excludes both zero
            // and six slots, so reaching the fallback means no slot is set.
            if (IsFullyEquipped)
                return EquippedState.FullyEquipped;

            if (IsPartiallyEquipped)
                return EquippedState.PartiallyEquipped;
            
            return EquippedState.NotEquipped;
        }

        public ItemData? GetItemByCategory(ItemCategory category)           // get the equipment item by category
        {
            ItemData? itemData = null;

            // Any category outside the six listed here leaves the result null.
            switch (category)
            {
                case ItemCategory.Armour: itemData = Armor; break;
                case ItemCategory.Core: itemData = Core; break;
                case ItemCategory.Guard: itemData = Guard; break;
                case ItemCategory.Sensor: itemData = Sensor; break;
                case ItemCategory.Pilot: itemData = Pilot; break;
                case ItemCategory.Weapon: itemData = Weapon; break;
            }

            return itemData;
        }

        public ItemData? this[ItemCategory category] => GetItemByCategory(category);            // indexer to get an item by category

        public void SetItemByCategory(ItemCategory category, ItemData? item)  // set the equipment item by category
        {
            switch (category)
            {
                case ItemCategory.Armour: Armor = item; break;
                case ItemCategory.Core: Core = item; break;
                case ItemCategory.Guard: Guard = item; break;
                case ItemCategory.Sensor: Sensor = item; break;
                case ItemCategory.Pilot: Pilot = item; break;
                case ItemCategory.Weapon: Weapon = item; break;
                // Default only logs an error with the item's ids and leaves the unit unchanged.
                // Other unlisted categories fall through silently.
                case ItemCategory.Default:
                    UnityEngine.Debug.LogError(string.Format("default isn't valid. Item Id:{0} Eq:{1}", item?.Id, item?.EquipmentId));
                    break;
            }
        }

        /// <summary>
        /// Item slots copy their struct values, and Locations gets a new dictionary with the same
        /// entries. SpecialAttackIDs is the same list instance, so changing it through the clone
        /// also changes this unit's list. Stats is not copied and stays at its default.
        /// </summary>
        public object Clone()                                                   // clone the unit
        {
            return new Unit
            {
                Index               = Index,
                Pilot               = Pilot,
                Guard               = Guard,
                Weapon              = Weapon,
                Core                = Core,
                Sensor              = Sensor,
                Armor               = Armor,
                SpecialAttackIDs    = SpecialAttackIDs,
                Locations           = Locations == null ? new Dictionary<int, Location>() : new Dictionary<int, Location>(Locations)
            };
        }

        /// <summary>
        /// Yields all six slots in a fixed order with nulls included, so callers always see six
        /// values and must check HasValue.
        /// </summary>
        public IEnumerable<ItemData?> GetItemDataEnumerator()                   // gets the item data enumerator for dynamic iteration regardless of the unit state
        {
            yield return Pilot;
            yield return Guard;
            yield return Weapon;
            yield return Core;
            yield return Sensor;
            yield return Armor;
        }
        
        public enum EquippedState                                               // the equipped state of the unit
        {
            FullyEquipped,
            PartiallyEquipped,
            NotEquipped,
        }
    }
}
