/*
 * Sets up a display unit with a pilot icon and an item model, both loaded by fixed item ids, and
 * offers opacity fades and frame-based coroutine steps. Construct gets the icon and object from
 * the asset controller. It then parents the object under the holder at zero local position, zero
 * scale and identity world rotation.
 */
using System.Collections.Generic;
using CaldaNex.Data.Battle.Character;
using CaldaNex.Data.Leaderboard;
using CaldaNex.Interfaces;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex.Hangar
{
  public class HangarUnit : MonoBehaviour
  {
    [SerializeField] private Image pilotImage;
    [SerializeField] private GameObject guardObject;
    [SerializeField] private Transform guardHolder;

    [Inject]
    public void Construct(Position unit, IGameItemController gameItemController, IAssetController assetController)
    {
      var pilot = 1;
      var weapon = 8;

      pilotImage.sprite = assetController.GetItemIcon(pilot);
      guardObject = assetController.GetGameObjectByItemId(weapon);
      guardObject.transform.SetParent(guardHolder);
      guardObject.transform.localPosition = Vector3.zero;
      guardObject.transform.localScale = Vector3.zero;
      guardObject.transform.rotation = Quaternion.identity;
    }

    /// <summary>
    /// Both fades take one second of scaled time. The foreground fade ends at alpha 1, the
    /// background fade at 0.75.
    /// </summary>
    public void SetForeground()
    {
      pilotImage.CrossFadeAlpha(1f, 1f, false);
    }

    public void SetBackground()
    {
      pilotImage.CrossFadeAlpha(.75f, 1f, false);
    }

    public IEnumerator<float> Activate()
    {
      // This loop yields once per frame, so it waits for one second of scaled time to pass.
      for (float t = 0f; t < 1; t += Time.deltaTime)
      {
        yield return MovementEffects.Timing.WaitForOneFrame;
      }
      // One more frame follows the loop, so Activate lasts at least one second plus a frame.
      yield return MovementEffects.Timing.WaitForOneFrame;
    }

    public IEnumerator<float> Deactivate()
    {
      yield return MovementEffects.Timing.WaitForOneFrame;
    }

    /// <summary>
    /// Zenject factory that creates a HangarUnit from a Position argument.
    /// </summary>
    public class Factory : Factory<Position, HangarUnit>
    {
    }
  }
}
