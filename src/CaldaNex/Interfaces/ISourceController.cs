/*
 * Declares the contract for sources that are opened with a chosen currency. It exposes the
 * player's balances and source details. Changes and received loot are reported through events.
 */
using CaldaNex.Data;
using CaldaNex.Data.Common;
using CaldaNex.Data.Source;
using System;
using System.Collections.Generic;

namespace CaldaNex.Interfaces
{
    public interface ISourceController : IGSInitialize
    {
        public long Credits { get; }
        public long Sparks { get; }
        int FreeAvailableSourcesCount { get; }
        SourceDetails[] SourceDetails { get; }
        public SourceData[] PlayerSourceData { get; }

        event EventHandler OnSourceDetailsChanged;
        event EventHandler<SourceData> OnSourceDetailChanged;
        /// <summary>
        /// OpenSource returns void, so loot from an opened source reaches callers only through this
        /// event as an array of rewards.
        /// </summary>
        event EventHandler<Reward[]> OnLootReceived;

        /// <summary>
        /// The error callback defaults to null, so callers may leave it out.
        /// </summary>
        void OpenSource(int sourceId, Currencies currency, Action<GSError> onError = null);
        bool IsSourceAvailableFree(SourceData sourceData);
        LootTables GetLootTableInfo(int table);
        double GetSourceNextFreeAvailableInSeconds(SourceData sourceData);
        void GetSourceDetails();
        void RequestUpdatedDetails(int table);
        KeyValuePair<string, int> GetTickets(string tickets);
        void Clear();
        void Add(int amount, Currencies currency);
    }
}
