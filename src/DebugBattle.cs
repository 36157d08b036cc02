/*
 * Debug panel that starts battles by ID. When injected, it fills a TMP dropdown with the names of
 * every asset under the Resources "Battles" folder. Picking an entry copies that entry's text into
 * BattleID. The start methods then pass BattleID to the battle controller as a debug battle or as
 * a reservation ID, or they fire a view change to the DebugBattle state.
 */
using CaldaNex.Data.Signals;
using CaldaNex.Interfaces;
using System;
using System.Collections.Generic;
using CaldaNex;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Zenject;
using Path = System.IO.Path;

public class DebugBattle : MonoBehaviour
{
    private SignalBus _signalBus;

    private IBattleController _battleController;
    [SerializeField] public string BattleID;
    [SerializeField] private TMP_Dropdown _dropdown;

    private List<string> _battlesResources;

    [Inject]
    public void Construct(IBattleController battleController, SignalBus signalBus)
    {
        _signalBus = signalBus;
        _battleController = battleController;
        _battlesResources = new List<string>();
        foreach (UnityEngine.Object o in Resources.LoadAll("Battles"))
        {
            _battlesResources.Add(o.name);
        }

        _dropdown.ClearOptions();
        _dropdown.AddOptions(_battlesResources);
        _dropdown.onValueChanged.AddListener(SelectedBattle);
    }

    private void SelectedBattle(int index)
    {
        // BattleID keeps its serialized value until the dropdown value changes, even though option
        // 0 is shown from the start.
        BattleID = _dropdown.options[index].text;
    }

    public void StartDebugBattle()
    {
        _battleController.StartDebugBattle(BattleID);
    }

    public void StartBattleFromGS()
    {
        _battleController.LoadBattleByReservationId(BattleID);
    }

    public void StartDropdownBattle()
    {
        _signalBus.Fire(new ChangeViewSignal(CaldaNex.States.DebugBattle));
    }
}
