/*
 * Holds one guard model on a pedestal in the hangar and slides the cell between positions. Zenject
 * builds each cell through Factory from a Data of parent, optional guard object and index.
 * Construct reparents the cell, places the guard and names the object after the index. Changing
 * the guard empties the pedestal, parents and resets the new object, and then, one frame later,
 * passes this cell to any GuardClickHandler on it. That handler's clicks come back to OnClicked,
 * which fires a guard item-category signal.
 */
using System.Collections;
using CaldaNex.Data.Battle.Character;
using CaldaNex.Interfaces;
using CaldaNex.View.Equipment;
using UnityEngine;
using Zenject;

namespace CaldaNex.Hangar
{
  public class HangarCell : MonoBehaviour
  {
    [SerializeField] private Transform _transform;
    [SerializeField] private Transform _pedistal;

    private SignalBus _signalBus;
    private IFTUEController _ftueController;
    private Material _guardMaterial;
    private ICoroutineController _coroutineController;


    /// <summary>
    /// The GuardObject component of the current guard. It is null when the pedestal is empty or
    /// when the object has no such component.
    /// </summary>
    public GuardObject Guard { get; private set; }

    [Inject]
    public void Construct(Data data, SignalBus signalBus, ICoroutineController coroutineController, IFTUEController ftueController)
    {
      _signalBus = signalBus;
      _coroutineController = coroutineController;
      _ftueController = ftueController;

      // Passing false keeps the cell's local position, rotation and scale, so it takes on the new
      // parent's space instead of keeping its world pose.
      _transform.SetParent(data.Parent, false);

      ChangeGuardGameObject(data.GuardGameObject);

      gameObject.name = $"HangarCell {data.Index}";
    }

    public class Data
    {
      public readonly Transform Parent;
      public readonly GameObject GuardGameObject;
      public readonly int Index;

      public Data(Transform parent, GameObject guardGameObject, int index)
      {
        Parent = parent;
        GuardGameObject = guardGameObject;
        Index = index;
      }
    }

    public class Factory : PlaceholderFactory<Data, HangarCell>
    {
    }

    public void Show()
    {
      gameObject.SetActive(true);
      _pedistal.gameObject.SetActive(true);
    }

    public void Hide()
    {
      gameObject.SetActive(false);
      _pedistal.gameObject.SetActive(false);
    }

    public void ChangeGuardGameObject(GameObject guardGameObject)
    {
      // Children are destroyed before the null check, so passing null both empties the pedestal
      // and clears Guard.
      _pedistal.DestroyChildren();

      if (guardGameObject == null)
      {
        Guard = null;
        return;
      }

      // The new guard sits at the pedestal's origin with identity local rotation and unit scale,
      // whatever pose it had before.
      guardGameObject.transform.SetParent(_pedistal);
      guardGameObject.transform.localPosition = Vector3.zero;
      guardGameObject.transform.localRotation = Quaternion.identity;
      guardGameObject.transform.localScale = Vector3.one;

      guardGameObject.SetActive(true);

      _coroutineController.RunCoroutine(DelayedGuardClickHandlerSetup(guardGameObject));

      GuardObject guardObject = guardGameObject.GetComponent<GuardObject>();

      Guard = guardObject;
    }

    public void MoveByPercentage(Transform startTransform, Transform targetTransform, float percentage)
    {
      Vector3 currentPosition = startTransform.localPosition;
      Vector3 targetPosition = targetTransform.localPosition;

      // Only the two given transforms are read, not this cell's current position. Lerp clamps the
      // percentage to 0..1. Example: start x 0, target x 10 and percentage 0.3 give x 3.
      _transform.localPosition = Vector3.Lerp(currentPosition, targetPosition, percentage);
    }

    public void OnClicked()
    {
      _signalBus.Fire(new ItemCategoryChangeSignal(ItemCategory.Guard));
    }

    private IEnumerator DelayedGuardClickHandlerSetup(GameObject guardGameObject)
    {
      // The GuardClickHandler lookup and Initialize happen on the frame after the guard is placed,
      // not immediately.
      yield return null;

      GuardClickHandler guardClickHandler = guardGameObject.GetComponent<GuardClickHandler>();

      if (guardClickHandler != null)
      {
        guardClickHandler.Initialize(this, _ftueController);
      }
    }
  }
}
