/*
 * Fills the stat containers for the current unit on the equipment view. When an item card is
 * selected, it shows a comparison with that item fitted. Initialize subscribes to
 * ItemCardSelectedSignal and Dispose unsubscribes, so the view is set before any selection
 * arrives. The stat controller does all calculation and display.
 */
using System.Collections.Generic;
using CaldaNex.Data.Equipment;
using static CaldaNex.Data.Equipment.GSItem;
using CaldaNex.Data.Squads;
using CaldaNex.Interfaces;
using Sirenix.OdinInspector;
using UnityEngine;
using Zenject;

namespace CaldaNex.View.Equipment
{
    public class StatsPanel : MonoBehaviour
    {
        [SerializeField, TabGroup("Stats")] private RectTransform[] _statContainers;

        private SignalBus _signalBus;

        private IStatController _statController;
        private EquipmentView _equipmentView;

        [Inject]
        private void Construct(IStatController statController, SignalBus signalBus)
        {
            _statController = statController;
            _signalBus = signalBus;
        }

        public void Initialize(EquipmentView equipmentView)
        {
            _equipmentView = equipmentView;
            
            _signalBus.Subscribe<ItemCardSelectedSignal>(OnItemCardSelectedSignalReceived);
        }

        public void Dispose()
        {
            _signalBus.Unsubscribe<ItemCardSelectedSignal>(OnItemCardSelectedSignalReceived);
        }

        public void ClearStats() 
        {
            _statController.ClearStats(_statContainers);
        }

        public void PopulateStats() 
        {
            _statController.PopulateStats(_statContainers, null);
        }

        public void PopulateEmptyStats()
        {
            // Fills the containers with two default Stats objects; the two flags go to the stat
            // controller unchanged.
            _statController.PopulateStats(_statContainers, new Stats(), new Stats(), true, false);
        }

        /// <summary>
        /// Passes each result in list order to PopulateStats for the same containers.
        /// </summary>
        public void OnStatsCalculated(List<UnitIndexStatsData> results)
        {
            foreach (var result in results)
            {
                _statController.PopulateStats(_statContainers, result.stats);
            }
        }
        
        /// <summary>
        /// Returns early unless a card with item data is selected and the view has a current item.
        /// Two calculations are chained. The first uses the unit as it is. The second, inside the
        /// first one's callback, uses the unit with the selected item swapped in. Both lists
        /// therefore exist when the comparison is drawn, with the fitted stats first and the
        /// current stats second.
        /// </summary>
        private void OnItemCardSelectedSignalReceived(ItemCardSelectedSignal signal)
        {
            if (signal.ItemCard == null || signal.ItemCard.ItemData == null || _equipmentView.CurrentItemData == null)
                return;

            ClearStats();

            _statController.CalculateUnitsStats(new List<Unit>{_equipmentView.CurrentUnit}, normalStats =>
            {
                _statController.CalculateUnitsStats(new List<Unit>{GetNewUnitIncludingItem(_equipmentView.CurrentUnit, signal.ItemCard.ItemData.Value)}, includedStats =>
                {
                    // If either calculation returns null or an empty list, default Stats are shown
                    // in place of a comparison.
                    if (normalStats == null || includedStats == null || normalStats.Count == 0 || includedStats.Count == 0)
                    {
                        _statController.PopulateStats(_statContainers, new Stats(), new Stats(), true, true);
                        return;
                    }
                
                    _statController.PopulateStats(_statContainers, includedStats[0].stats, normalStats[0].stats, true, true);
                }, true);
            }, true);
        }

        /// <summary>
        /// Builds a new unit that takes the original's Stats. The slot matching the item's category
        /// gets the item, and every other slot is copied from the original. Example: a Core item
        /// replaces Core and keeps Pilot, Guard, Weapon, Armor and Sensor. The original unit's
        /// fields are not assigned.
        /// </summary>
        private Unit GetNewUnitIncludingItem(Unit unit, ItemData itemData)
        {
            var newUnit = new Unit();
            newUnit.Stats = unit.Stats;
                
            if (itemData.Category == ItemCategory.Pilot)
                newUnit.Pilot = itemData;
            else
                newUnit.Pilot = unit.Pilot;
            
            if (itemData.Category == ItemCategory.Guard)
                newUnit.Guard = itemData;
            else
                newUnit.Guard = unit.Guard;
            
            if (itemData.Category == ItemCategory.Weapon)
                newUnit.Weapon = itemData;
            else
                newUnit.Weapon = unit.Weapon;
            
            if (itemData.Category == ItemCategory.Armour)
                newUnit.Armor = itemData;
            else
                newUnit.Armor = unit.Armor;
            if (itemData.Category == ItemCategory.Core)
                newUnit.Core = itemData;
            else
                newUnit.Core = unit.Core;
            
            if (itemData.Category == ItemCategory.Sensor)
                newUnit.Sensor = itemData;
            else
                newUnit.Sensor = unit.Sensor;

            return newUnit;
        }
    }
}
