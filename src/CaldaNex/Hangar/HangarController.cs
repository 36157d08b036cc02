/*
 * Builds and moves the row of hangar cells, with one cell per squad unit, each holding a guard
 * taken from a prefab pool. During a swipe, the three visible cells slide around a middle slot.
 * One Initialize overload builds an equipment carousel around a chosen index. The other builds a
 * lounge with at most one signature unit and can raise a notice that quits the app. Cleanup
 * returns guards to the pool and destroys cells before each rebuild. While the component is
 * enabled, UpdateHangarGuardsSignal re-syncs guard models with the current squad.
 */
using System.Collections.Generic;
using CaldaNex.Data.Battle.Character;
using CaldaNex.Data.Squads;
using CaldaNex.Data.UI;
using CaldaNex.Interfaces;
using CaldaNex.UI.Popup;
using UnityEngine;
using Zenject;

namespace CaldaNex.Hangar
{
  public class HangarController : MonoBehaviour
  {
    [SerializeField] private Transform _hangarCellsParent;

    [SerializeField] private Transform _farLeftTarget;
    [SerializeField] private Transform _leftTarget;
    [SerializeField] private Transform _middleTarget;
    [SerializeField] private Transform _rightTarget;
    [SerializeField] private Transform _farRightTarget;

    private ISquadController _squadController;

    private GuardObject.MultiGuardPrefabPool _guardFactory;
    private HangarCell.Factory _hangarCellFactory;
    private List<HangarCell> _hangarCells;
    private HangarCell _leftHangarCell;
    private HangarCell _middleHangarCell;
    private HangarCell _rightHangarCell;

    private SignalBus _signalBus;

    /// <summary>
    /// _isLoungeSetup decides whether guards spawn in Lounge or Equipment setup. _needsRestart
    /// makes CreateHangarCells fire the quit notice.
    /// </summary>
    private bool _isLoungeSetup = false;
    private bool _needsRestart = false;

    [Inject]
    public void Construct(HangarCell.Factory hangarCellFactory, GuardObject.MultiGuardPrefabPool guardFactory, SignalBus signalBus, ISquadController squadController)
    {
      _hangarCellFactory = hangarCellFactory;
      _guardFactory = guardFactory;

      _hangarCells = new List<HangarCell>();

      _signalBus = signalBus;

      _squadController = squadController;
    }

    private void OnEnable()
    {
      _signalBus.Subscribe<UpdateHangarGuardsSignal>(OnUpdateHangarGuardsSignalReceived);
    }

    private void OnDisable()
    {
      _signalBus.Unsubscribe<UpdateHangarGuardsSignal>(OnUpdateHangarGuardsSignalReceived);
    }

    /// <summary>
    /// Order matters. Cells must exist before AssignPositionedHangarCells picks neighbours, and the
    /// neighbours must be known before SetInitialPositions places them. index must be a valid cell
    /// index; an empty units list yields one cell, so only 0 works then.
    /// </summary>
    public void Initialize(List<Unit> units, int index)
    {
      _isLoungeSetup = false;

      Cleanup();

      CreateHangarCells(units);
      AssignPositionedHangarCells(index);
      SetInitialPositions();
    }

    public void Initialize(Unit signatureUnit, bool needsRestart = false)
    {
      _needsRestart = needsRestart;
      _isLoungeSetup = true;

      Cleanup();

      // A null signature unit gives an empty list, and CreateHangarCells turns that into a single
      // empty cell.
      List<Unit> units = signatureUnit == null ? new List<Unit>() : new List<Unit> { signatureUnit };

      CreateHangarCells(units);
    }

    public void Cleanup()
    {
      // Each cell's guard goes back to the pool before the cell is destroyed. After the loop the
      // pool is cleared and a fresh list replaces the old one.
      for (int i = _hangarCells.Count - 1; i >= 0; i--)
      {
        if (_hangarCells[i].Guard != null)
        {
          _guardFactory.DeSpawn(_hangarCells[i].Guard.GuardId, _hangarCells[i].Guard);
        }

        Destroy(_hangarCells[i].gameObject);
      }
      _guardFactory.ClearAll();
      _hangarCells = new List<HangarCell>();
    }

    /// <summary>
    /// Cell i is matched to units[i], so the units must not outnumber the cells. A guard id of zero
    /// or more despawns the cell's current guard and spawns the new one. A missing guard, or a null
    /// id read as -1, despawns any current guard and empties the cell.
    /// </summary>
    public void UpdateGuardGameObjects(List<Unit> units)
    {
      for (int i = 0; i < units.Count; i++)
      {
        Unit unit = units[i];
        if (unit.Guard != null)
        {
          int guardId = unit.Guard.Value.Id ?? -1;
          if (guardId >= 0)
          {

            if (_hangarCells[i].Guard != null)
            {
              _guardFactory.DeSpawn(_hangarCells[i].Guard.GuardId, _hangarCells[i].Guard);
            }

            GameObject guardGameObject = _guardFactory.Spawn(unit.Guard.Value.Id ?? guardId, _isLoungeSetup ? GuardObject.Setup.Lounge : GuardObject.Setup.Equipment).gameObject;
            _hangarCells[i].ChangeGuardGameObject(guardGameObject);
          }
          else
          {
            if (_hangarCells[i].Guard != null)
            {
              _guardFactory.DeSpawn(_hangarCells[i].Guard.GuardId, _hangarCells[i].Guard);
            }

            _hangarCells[i].ChangeGuardGameObject(null);
          }
        }
        else
        {
          if (_hangarCells[i].Guard != null)
          {
            _guardFactory.DeSpawn(_hangarCells[i].Guard.GuardId, _hangarCells[i].Guard);
          }

          _hangarCells[i].ChangeGuardGameObject(null);
        }
      }
    }

    public void AssignPositionedHangarCells(int index)
    {
      if (_hangarCells.Count == 0)
      {
        return;
      }

      // Every cell is hidden first, so only the chosen cell and its neighbours show. Example: with
      // five cells, index 0 gives no left cell, middle 0 and right 1, while index 4 gives left 3,
      // middle 4 and no right.
      _hangarCells.ForEach(x => x.Hide());

      _leftHangarCell = index == 0 ? null : _hangarCells[index - 1];
      _middleHangarCell = _hangarCells[index];
      _rightHangarCell = index == (_hangarCells.Count - 1) ? null : _hangarCells[index + 1];

      _leftHangarCell?.Show();
      _middleHangarCell?.Show();
      _rightHangarCell?.Show();
    }

    /// <summary>
    /// A positive percentage moves each visible cell one slot toward the left targets. A negative
    /// one moves them toward the right targets, using its absolute value. Example: 0.5 puts the
    /// middle cell halfway between the middle and left targets.
    /// </summary>
    public void Move(float percentage)
    {
      if (_hangarCells.Count == 0)
      {
        return;
      }

      if (percentage > 0)
      {
        _leftHangarCell?.MoveByPercentage(_leftTarget, _farLeftTarget, percentage);
        _middleHangarCell?.MoveByPercentage(_middleTarget, _leftTarget, percentage);
        _rightHangarCell?.MoveByPercentage(_rightTarget, _middleTarget, percentage);
      }
      else
      {
        _leftHangarCell?.MoveByPercentage(_leftTarget, _middleTarget, -percentage);
        _middleHangarCell?.MoveByPercentage(_middleTarget, _rightTarget, -percentage);
        _rightHangarCell?.MoveByPercentage(_rightTarget, _farRightTarget, -percentage);
      }
    }

    private void CreateHangarCells(List<Unit> units)
    {
      _hangarCells = new List<HangarCell>();

      // An empty unit list still gets one guardless cell with index 0, so later index-based calls
      // have a cell to use.
      if (units.Count == 0)
      {
        HangarCell hangarCell = _hangarCellFactory.Create(new HangarCell.Data(_hangarCellsParent, null, 0));
        _hangarCells.Add(hangarCell);
      }

      foreach (Unit unit in units)
      {
        if (unit.Guard != null)
        {
          int guardId = unit.Guard.Value.Id ?? -1;
          if (guardId >= 0)
          {
            GameObject guardGameObject = _guardFactory.Spawn(unit.Guard.Value.Id ?? guardId, _isLoungeSetup ? GuardObject.Setup.Lounge : GuardObject.Setup.Equipment).gameObject;
            HangarCell hangarCell = _hangarCellFactory.Create(new HangarCell.Data(_hangarCellsParent, guardGameObject, unit.Index));
            _hangarCells.Add(hangarCell);
          }
          else
          {
            HangarCell hangarCell = _hangarCellFactory.Create(new HangarCell.Data(_hangarCellsParent, null, unit.Index));
            _hangarCells.Add(hangarCell);
          }
        }
        else
        {
          HangarCell hangarCell = _hangarCellFactory.Create(new HangarCell.Data(_hangarCellsParent, null, unit.Index));
          _hangarCells.Add(hangarCell);
        }
      }

      // The notice's OK button calls Application.Quit, and Application.Quit is also passed to the
      // popup signal itself.
      if (_needsRestart)
      {
        NoticeButtonData gotoFacebookData = NoticeButtonData.Factory.PositiveWithTickSetup(ButtonTextId.Ok, Application.Quit);

        NoticePopup.Signal signal = new NoticePopup.Signal(I2.Loc.ScriptLocalization.Notices.outdatedVersionAndroid, gotoFacebookData, Application.Quit, true, true);
        _signalBus.Fire(signal);
      }
    }

    private void SetInitialPositions()
    {
      foreach (var hangarCell in _hangarCells)
      {
        // A zero-percent lerp from a point to itself puts the cell exactly on that point. All
        // cells first go to the far-left target, then the three visible ones go to their own
        // targets.
        hangarCell.MoveByPercentage(_farLeftTarget, _farLeftTarget, 0);
      }

      _leftHangarCell?.MoveByPercentage(_leftTarget, _leftTarget, 0);
      _middleHangarCell?.MoveByPercentage(_middleTarget, _middleTarget, 0);
      _rightHangarCell?.MoveByPercentage(_rightTarget, _rightTarget, 0);
    }

    private void OnUpdateHangarGuardsSignalReceived(UpdateHangarGuardsSignal signal)
    {
      UpdateGuardGameObjects(_squadController.CurrentSquad.Units);
    }
  }
}
