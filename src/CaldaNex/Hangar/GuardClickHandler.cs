/*
 * Turns a pointer press and release on a guard into a click on its hangar cell. Pointer down
 * stores the press position. Pointer up notifies the cell only if the pointer moved less than the
 * threshold and no tutorial is running. Initialize must run first; until then every release is
 * ignored. Of the guard-component methods, only Remove does anything: it destroys this component.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace CaldaNex.Hangar
{
  public class GuardClickHandler : MonoBehaviour, View.Common.IClickHandler, IPointerDownHandler, IPointerUpHandler, Guards.IGuardComponent
  {
    [SerializeField] private float _clickDistanceThreshold = 50f;

    private Interfaces.IFTUEController _ftueController;
    private HangarCell _hangarCell;
    private Vector2 _pos;

    public void Initialize(HangarCell hangarCell, Interfaces.IFTUEController ftueController)
    {
      _ftueController = ftueController;
      _hangarCell = hangarCell;
    }

    #region Interface Methods

    public void OnPointerDown(PointerEventData eventData)
    {
      _pos = eventData.position;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
      if (_ftueController == null || _hangarCell == null)
      {
        return;
      }

      // Example: a press at (100,100) and a release at (130,140) is a distance of 50. That is not
      // under the default 50, so no click fires.
      if ((eventData.position - _pos).magnitude < _clickDistanceThreshold && !_ftueController.TutorialIsInProgress)
      {
        _hangarCell?.OnClicked();
      }
    }

    public bool IsProcessing { get; }

    public void Activate()
    {
    }


    public void Deactivate()
    {
    }

    public void Process(Data.Battle.Action action)
    {
    }

    public void Remove()
    {
      Destroy(this);
    }

    #endregion
  }
}
