/*
 * Declares the contract for stat names, descriptions and tooltips. It also compares stat strings,
 * calculates unit stats, rates units with stars, and fills UI containers with an item's stats.
 * Stats can be shown alone or against a second value with deltas.
 */
using CaldaNex.Data.Equipment;
using System.Collections.Generic;
using UnityEngine;

namespace CaldaNex.Interfaces
{
    public interface IStatController
    {
        string GetStatName(string statIdentifier);
        string GetStatDescription(string statIdentifier);
        string GetStatTooltip(string statIdentifier);
        /// <summary>
        /// Because result and deltaValue are out parameters, every implementation must assign both
        /// before returning normally. Because first and second are passed by ref, an implementation
        /// may replace the caller's strings.
        /// </summary>
        bool CompareStats(string statKey, ref string first, ref string second, out StatComparer.ComparisonResult result, out string deltaValue);

        /// <summary>
        /// Results arrive through the callback rather than a return value, so callers must act on
        /// them inside it.
        /// </summary>
        void CalculateUnitsStats(List<Data.Squads.Unit> units, System.Action<List<GSItem.UnitIndexStatsData>> calculateCallback);
        /// <summary>
        /// This overload adds a useCache flag, and ClearUnitsStatsCache is declared alongside it.
        /// </summary>
        void CalculateUnitsStats(List<Data.Squads.Unit> units, System.Action<List<GSItem.UnitIndexStatsData>> calculateCallback, bool useCache);
        void ClearUnitsStatsCache();
        GSItem.Stats GetItemStats(ItemData itemData);
        float CalculateUnitStarRating(Data.Squads.Unit unit, bool isPibs);

        void ClearStats(RectTransform[] containers);

        void PopulateStats(RectTransform[] statContainers, ItemData itemData);
        void PopulateStats(RectTransform[] statContainers, GSItem.Stats item);
        void PopulateStats(RectTransform[] statContainers, GSItem.Stats item, bool includeAll);
        void PopulateStats(RectTransform[] statContainers, ItemData itemData, ItemData value);
        void PopulateStats(RectTransform[] statContainers, GSItem.Stats item, GSItem.Stats value);
        void PopulateStats(RectTransform[] statContainers, ItemData itemData, ItemData value, bool includeAll, bool includeDelta);
        void PopulateStats(RectTransform[] statContainers, GSItem.Stats item, GSItem.Stats value, bool includeAll, bool includeDelta);
    }
}
