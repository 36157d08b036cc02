/*
 * Declares the contract for a list of squads. It covers switching the active squad, submitting
 * battle, defensive and template squads, and raising an event when a squad changes.
 */
using CaldaNex.Data.Squads;
using System;
using System.Collections.Generic;

namespace CaldaNex.Interfaces
{
    public interface ISquadController
    {
        event EventHandler<Squad> OnSquadChanged;
        int CurrentActiveSquadIndex { get; }
        bool IsSquadModified { get; set; }
        int DefensiveSquadIndex { get; }

        Squad CurrentSquad { get; }
        List<Squad> Squads { get; }

        void ChangeSquad(int index);
        /// <summary>
        /// The defensive squad can be submitted either by its index or as a squad object.
        /// </summary>
        public void SubmitDefensiveSquad(int squadIndex);
        public void SubmitDefensiveSquad(Squad squad);
        public void SubmitBattleSquad(Squad squad, Action<bool> callback);
        /// <summary>
        /// Both callbacks default to null, so a caller may submit without waiting for success or
        /// for the returned squad.
        /// </summary>
        public void SubmitTemplateSquad(Squad squad, Action<bool> callback = null, Action<Squad> newSquad = null);
        
        public void GetTemplateSquads();
        void GetTemplateSquadFromBackend(int squadIndex);

        bool FillSquadsItemData(Squad squad);
    }
}
