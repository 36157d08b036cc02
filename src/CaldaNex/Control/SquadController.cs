/*
 * Keeps the player's squads in memory, builds them from character data, and sends squad changes to
 * the backend through the injected GamesparksController. Character data does three things: it sets
 * the per-squad unit limit, rebuilds the squad list with stub units in every slot, and merges the
 * template and battle squads into that list. Each assignment to CurrentSquad pads its units into
 * an array ordered by unit index, writes the squad back into Squads, and raises both
 * SquadChangedSignal and OnSquadChanged. Backend responses become CurrentSquad updates, toasts or
 * notice popups, and inventory changes are pushed into slots with matching equipment ids.
 */
using CaldaNex.Data;
using CaldaNex.Data.Equipment;
using CaldaNex.Data.Player;
using CaldaNex.Data.Responses;
using CaldaNex.Data.Signals;
using CaldaNex.Data.Squads;
using CaldaNex.Data.UI;
using CaldaNex.Interfaces;
using CaldaNex.UI.Popup;
using CaldaNex.UI.Toaster;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex.Control
{
    /// <summary>
    /// Handles squad data and modifications.
    /// </summary>
    public class SquadController : ISquadController, IInventoryObserver
    {
        /// <summary>
        /// Raised after each CurrentSquad assignment and after UpdateInventory replaces a slot
        /// item; the squad passed can be null after logout.
        /// </summary>
        public event EventHandler<Squad> OnSquadChanged;

        /// <summary>
        /// Set from character data (0 when absent) and after a successful defensive submission, and
        /// put back to 0 on logout.
        /// </summary>
        public int DefensiveSquadIndex { get; private set; }
        public bool IsSquadModified { get; set; }
        public List<Squad> Squads { get; private set; }
        public Squad CurrentSquad
        {
            get => _currentSquad;
            private set
            {
                _currentSquad = value;

                if (_currentSquad != null)
                {
                    // Every unit Index must lie in 0.._maxUnitsPerSquad-1, or the array write
                    // throws. With a limit of 4 and units at indexes 0 and 2, the result is
                    // [unit0, stub1, unit2, stub3]. A later unit with a duplicate Index overwrites
                    // the earlier one.
                    var orderedUnits = new Unit[_maxUnitsPerSquad];

                    foreach (Unit unit in _currentSquad.Units)
                    {
                        orderedUnits[unit.Index] = unit;
                    }

                    for (int i = 0; i < orderedUnits.Length; i++)
                    {
                        if (orderedUnits[i] == null)
                        {
                            orderedUnits[i] = new Unit() { Index = i };
                        }
                    }

                    _currentSquad.Units = orderedUnits.ToList();
                }

                // Stores the squad back into Squads so the list and the current squad hold the
                // same object; skipped for null or for an index beyond the list.
                if (_currentSquad != null && Squads.Count > _currentSquad.Index)
                {
                    Squads[_currentSquad.Index] = _currentSquad;
                }

                // Notifications go out on every assignment, including the null set by Clear.
                _signalBus.Fire(new SquadChangedSignal(_currentSquad));
                OnSquadChanged?.Invoke(this, CurrentSquad);
            }
        }
        public int CurrentActiveSquadIndex => CurrentSquad?.Index ?? 0;

        private readonly SignalBus _signalBus;
        private readonly GamesparksController _gameSparksController;
        private readonly IGameItemController _gameItemController;
        private readonly IInventoryController _inventoryController;

        /// <summary>
        /// Set to 1 before character data arrives, otherwise to the server's MaxUnitPerSquad or 4;
        /// it sizes both the padded unit array and the stub fill.
        /// </summary>
        private int _maxUnitsPerSquad;
        private Squad _currentSquad;

        [Inject]
        public SquadController(SignalBus signalBus, GamesparksController gameSparksController, IGameItemController gameItemController, IInventoryController inventoryController)
        {
            _signalBus = signalBus;

            inventoryController.Subscribe(this);
            _inventoryController = inventoryController;
            _gameSparksController = gameSparksController;
            _gameItemController = gameItemController;

            // Gives Squads one empty squad before any data arrives, because the CurrentSquad
            // setter reads Squads.Count.
            ResetSquads(1);
            _maxUnitsPerSquad = 1;
            DefensiveSquadIndex = 0;

            _signalBus.Subscribe<CharacterData>(OnCharacterDataReceived);
            _signalBus.Subscribe<PlayerLoggedOutSignal>(OnLogout);
        }
        /// <summary>
        /// Sends the battle form of the stored squad at squadIndex with the DEFENDING state. On
        /// success that index becomes DefensiveSquadIndex and a toast shows it; on error the error
        /// is toasted. An index outside Squads throws before anything is sent.
        /// </summary>
        public void SubmitDefensiveSquad(int squadIndex)
        {
            _gameSparksController.SaveBattleSquad(
                response =>
                {
                    OnSetDefensiveSquad(response, squadIndex);
                }, 
                OnSetDefensiveSquadFailed,
                Squads[squadIndex].GetBattleSquad(),
                Squad.State.DEFENDING,
                leaderboardShortCode: "arenaLeaderboard",
                subLeaderboardShortCode: "LB"
            );
        }
        /// <summary>
        /// Works like the index overload, but sends the squad as given rather than its battle form,
        /// and records squad.Index on success.
        /// </summary>
        public void SubmitDefensiveSquad(Squad squad)
        {
            _gameSparksController.SaveBattleSquad(
                response =>
                {
                    OnSetDefensiveSquad(response, squad.Index);
                },
                OnSetDefensiveSquadFailed,
                squad,
                Squad.State.DEFENDING,
                leaderboardShortCode: "arenaLeaderboard",
                subLeaderboardShortCode: "LB"
            );
        }
        /// <summary>
        /// When the squad still has temporary equipment ids, the template squad is saved first and
        /// this method recurses on the squad the backend returns. If that returned squad still has
        /// temporary ids, it loops again; if the template save fails or returns no current squad,
        /// callback reports false.
        /// </summary>
        public void SubmitBattleSquad(Squad squad, Action<bool> callback)
        {
            // If the battle squad still has temporary equipment ids, the template squad is submitted first and the battle squad is submitted once that is done
            if (squad.HasTempEquipmentIds)
            {
                // newSquadCallback only fires when the response carries a CurrentSquad; otherwise
                // the first callback reports false.
                bool newSquadReceived = false;
                // SubmitTemplateSquad runs newSquadCallback before its result callback, so when a
                // squad comes back the flag is already true and no false is reported here; the
                // recursive call reports the final outcome.
                SubmitTemplateSquad(squad, (result) => { if (!result || !newSquadReceived) callback?.Invoke(false); }, newSquad => { newSquadReceived = true; SubmitBattleSquad(newSquad, callback); });
            }
            else
            {
                // With no temporary ids left, the squad is saved in the BOTH state; callback gets
                // the backend's squadSaved flag, or false after an error toast.
                _gameSparksController.SaveBattleSquad(
                    response =>
                    {
                        OnBattleSquadSubmissionReceived(response, callback);
                    },
                    error =>
                    {
                        OnBattleSquadSubmissionReceived(error);
                        callback?.Invoke(false);
                    },
                    squad,
                    Squad.State.BOTH,
                    leaderboardShortCode: "arenaLeaderboard",
                    subLeaderboardShortCode: "LB"
                );
            }
        }
        /// <summary>
        /// On success the response is applied first, which may replace CurrentSquad and fire
        /// newSquadCallback, and callback(true) follows even when the response held no squad.
        /// </summary>
        public void SubmitTemplateSquad(Squad squad, Action<bool> callback, Action<Squad> newSquadCallback = null)
        {
            var templateSquad = squad.GetTemplateSquad();
            _gameSparksController.SubmitTemplateSquad(templateSquad, response=>
            {
                OnSubmitTemplateSquadSucceeded(response, squad, newSquadCallback);
                callback?.Invoke(true);

            }, error => { callback?.Invoke(false); });
        }

        /// <summary>
        /// Resolves game item data for each filled slot, then returns false when any item other
        /// than Guard or Pilot lacks an EquipmentId, and true otherwise, including for a squad with
        /// no items.
        /// </summary>
        public bool FillSquadsItemData(Squad squad)
        {
            foreach (var unit in squad.Units)
            {
                foreach (var slot in unit.GetItemDataEnumerator())
                {
                    if (slot != null)
                    {
                        ItemData item = (ItemData)slot;
                        item.GameItemData = _gameItemController.GetItem(item);

                        // Guard and Pilot items get a placeholder id built from their item Id (Id
                        // 12 gives temp_12) and copy Unlocked from the inventory item with the
                        // same Id, which must exist.
                        if (item.Category == ItemCategory.Guard || item.Category == ItemCategory.Pilot)
                        {
                            item.EquipmentId = $"temp_{item.Id}";
                            item.Unlocked = _inventoryController.Inventory.Items.FirstOrDefault(x => x.Id == item.Id).Unlocked;
                        }
                        unit.SetItemByCategory(item.Category, item);
                        
                    }
                }
            }
            // This pass runs only after every slot has been resolved, so returning false still
            // leaves the whole squad filled.
            foreach (var unit in squad.Units)
            {
                foreach (var slot in unit.GetItemDataEnumerator())
                {
                    if (slot != null)
                    {
                        if ((slot.Value.Category != ItemCategory.Pilot) && (slot.Value.Category != ItemCategory.Guard))
                        {
                            if (string.IsNullOrEmpty(slot.Value.EquipmentId))
                            {
                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// For example, MaxUnitPerSquad null and AvailableSquadsCount 3 give three squads of four
        /// stub units each, into which the template squads are then merged.
        /// </summary>
        public void OnCharacterDataReceived(CharacterData characterData)
        {
            _maxUnitsPerSquad = characterData.MaxUnitPerSquad ?? 4;
            DefensiveSquadIndex = characterData.DefensiveSquads.ArenaLeaderboard ?? 0;

            ResetSquads(characterData.AvailableSquadsCount ?? 1);
            // The stubs must exist first, because UpdateSquads writes units by list position.
            FillSquadsWithStubUnits();

            // Without template squads, the stub squads stay and CurrentSquad is left as it was.
            if (characterData.TemplateSquads == null)
                return;
            UpdateSquads(characterData.TemplateSquads, characterData.BattleSquads);

                // Selecting squad 0 pads it and fires the change notifications.
                CurrentSquad = Squads[0];
            
            
        }

        private void OnSetDefensiveSquadFailed(GSError obj)
        {
            _signalBus.Fire(new Toaster.Signal(obj));
        }

        private void OnLogout(PlayerLoggedOutSignal obj)
        {
            Clear();
        }

        /// <summary>
        /// Returns to the constructor's state: limit 1, defensive index 0, one empty squad, and no
        /// current squad, which notifies listeners with null.
        /// </summary>
        private void Clear()
        {
            _maxUnitsPerSquad = 1;
            DefensiveSquadIndex = 0;

            ResetSquads(1);

            CurrentSquad = null;
        }

        private void OnSetDefensiveSquad(SaveBattleSquadResponse response, int index)
        {
            DefensiveSquadIndex = index;

            string message = I2.Loc.ScriptLocalization.Notices.defensiveSquadSaved;
            // AMOUNT is one-based, so index 0 reads as 1.
            I2.Loc.LocalizationManager.ApplyLocalizationParams(ref message, new Dictionary<string, object>() { { "AMOUNT", (index + 1).ToString() } });

            _signalBus.Fire(new Toaster.Signal(message));
        }

        private void OnBattleSquadSubmissionReceived(GSError obj)
        {
            _signalBus.Fire(new Toaster.Signal(obj));
        }

        // Response after backend receives updated battle squads
        private void OnBattleSquadSubmissionReceived(SaveBattleSquadResponse response, Action<bool> callback)
        {
            // The caller hears the result before any message is shown.
            callback?.Invoke(response.squadSaved);

            if (response.squadSaved) { return; }

            // Only the first invalid unit is reported, as a popup with its one-based unit number
            // and the category of its item. With no log entry, a generic toast is shown instead.
            var reason = response.invalidUnitLog.FirstOrDefault();
            if (reason != null)
            {
                string currencyMessage = I2.Loc.ScriptLocalization.Errors.invalidUnitBattleSquad;
                I2.Loc.LocalizationManager.ApplyLocalizationParams(ref currencyMessage, new Dictionary<string, object>()
                {
                    {"AMOUNT", (reason.unitIndex + 1).ToString() },
                    {"ITEM_CATEGORY", _gameItemController.GetItemCategory(reason.additional.ItemDataId.Id)}
                });

                var signal = new NoticePopup.Signal(currencyMessage, ButtonTextId.Ok, true);

                _signalBus.Fire(signal);
                return;
            }
            
            _signalBus.Fire(new Toaster.Signal(I2.Loc.ScriptLocalization.Errors.formationSaveFailed, true));
        }

        // Response after backend receives template squad (squad consists of template squad + battle squad info) then also proceeds to get it from the backend and process that on the game
        private void OnSubmitTemplateSquadSucceeded(SubmitTemplateSquadResponse response, Squad submittedTemplateSquad, Action<Squad> newSquadCallback = null)
        {
            // A response without a squad changes nothing, and newSquadCallback is not fired.
            if (response?.CurrentSquad is null) { return; }

            foreach (var unit in response.CurrentSquad.Units)
            {
                // A unit returned without locations takes them from the submitted unit with the
                // same Index, or null when none matches.
                if (unit.Locations is null || unit.Locations.Count == 0)
                {
                    unit.Locations = submittedTemplateSquad.Units.FirstOrDefault(x => x.Index.Equals(unit.Index))?.Locations;
                }
            }

            IsSquadModified = false;
            // The setter pads and notifies first, so newSquadCallback receives the padded squad.
            CurrentSquad = response.CurrentSquad;
            newSquadCallback?.Invoke(CurrentSquad);
        }

        /// <summary>
        /// Builds availableSquadsCount empty squads named from zero; for example, 2 gives Squad 0
        /// and Squad 1, and 0 leaves the list empty.
        /// </summary>
        private void ResetSquads(int availableSquadsCount)
        {
            Squads = new List<Squad>();
            for (int i = 0; i < availableSquadsCount; i++)
            {
                Squad newSquad = new Squad()
                {
                    Index = i,
                    Name = $"Squad {i}",
                    Units = new List<Unit>()
                };

                Squads.Add(newSquad);
            }
        }
        /// <summary>
        /// Adds a stub for each missing unit index below _maxUnitsPerSquad and keeps units already
        /// present. On freshly reset squads, this makes list position equal unit Index.
        /// </summary>
        private void FillSquadsWithStubUnits()
        {
            for (int i = 0; i < Squads.Count; i++)
            {
                if (Squads[i] == null)
                {
                    Squads[i] = new Squad()
                    {
                        Index = i,
                        Name = $"Squad {i}",
                        Units = new List<Unit>()
                    };
                }

                for (var j = 0; j < _maxUnitsPerSquad; j++)
                {
                    if (!Squads[i].Units.Any(unit => unit.Index == j))
                    {
                        Squads[i].Units.Add(new Unit() { Index = j });
                    }
                }
            }
        }
        /// <summary>
        /// squad.Index must be below Squads.Count and each unit.Index below the unit count, since
        /// both are used as list positions. Metadata is copied, units are replaced, locations come
        /// from the battle squad at the same positions, and game item data is resolved for every
        /// category.
        /// </summary>
        private void UpdateSquads(List<Squad> newSquads, List<Squad> battleSquads)
        {
            foreach (Squad squad in newSquads)
            {
                int index = squad.Index;
                Squads[index].Name = squad.Name;
                Squads[index].Index = squad.Index;
                Squads[index].SignatureUnitIndex = squad.SignatureUnitIndex;
                Squads[index].InstanceId = squad.InstanceId;

                foreach (Unit unit in squad.Units)
                {
                    Squads[index].Units[unit.Index] = unit;

                    // Guards against a null list and against an index past its end.
                    if (battleSquads != null && battleSquads.Count > index &&
                        battleSquads[index]?.Units != null && 
                        battleSquads[index].Units.Count > unit.Index)
                    {
                        Squads[index].Units[unit.Index].Locations = battleSquads[index].Units[unit.Index].Locations;
                    }

                    foreach (ItemCategory category in Enum.GetValues(typeof(ItemCategory)))
                    {
                        if (Squads[index].Units[unit.Index][category] != null)
                        {
                            ItemData item = (ItemData)Squads[index].Units[unit.Index][category];
                            item.GameItemData = _gameItemController.GetItem(item);
                            Squads[index].Units[unit.Index].SetItemByCategory(category, item);
                        }
                    }
                }
            }
        }

        public void ChangeSquad(int index)
        {
        }

        public void GetTemplateSquads()
        {
            // Passes -1 as the squad index, where GetTemplateSquadFromBackend passes a specific
            // one; neither gives an error callback.
            _gameSparksController.GetTemplateSquads(OnLoadSquadsFromBackend, null, squadIndex: -1);
        }
        
        public void GetTemplateSquadFromBackend(int squadIndex)
        {
            _gameSparksController.GetTemplateSquads(OnLoadSquadsFromBackend, null, squadIndex: squadIndex);
        }

        private void OnLoadSquadsFromBackend(GetTemplateSquadsResponse response)
        {
        }

        private void OnLoadSquadsFromBackendError(GSError obj)
        {
            _signalBus.Fire(new Toaster.Signal(obj));
        }

        /// <summary>
        /// In every squad, replaces each slot item whose EquipmentId matches a changed item that
        /// has a non-blank EquipmentId and a Count not below zero; a Count of 0 still replaces.
        /// Listeners are notified once, and only if something changed.
        /// </summary>
        public void UpdateInventory(params ItemData[] changes)
        {
            var changesMade = false;
            foreach (Unit unit in Squads.SelectMany(x => x.Units))
            {
                foreach (var slot in unit.GetItemDataEnumerator())
                {
                    if (slot != null)
                    {
                        foreach (ItemData changedItem in changes)
                        {
                            if (!string.IsNullOrWhiteSpace(changedItem.EquipmentId) && !(changedItem.Count < 0))
                            {
                                if (slot.Value.EquipmentId == changedItem.EquipmentId)
                                {
                                    ItemData item = changedItem;
                                    unit.SetItemByCategory(item.Category, item);
                                    changesMade = true;
                                }
                            }
                        }
                    }
                }
            }
            if (changesMade)
            {
                _signalBus.Fire(new SquadChangedSignal(_currentSquad));
                OnSquadChanged?.Invoke(this, _currentSquad);
            }
        }
    }
}
