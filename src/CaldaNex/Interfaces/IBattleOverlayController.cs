/*
 * Battle feedback shown at a target Transform: a numbered shot with its ShotData, a miss, or a
 * dodge.
 */
using CaldaNex.Data.Battle;
using UnityEngine;

namespace CaldaNex.Interfaces
{
  public interface IBattleOverlayController
  {
    void ShowShot(Transform target, double number, ShotData shotData);

    void ShowMiss(Transform target);

    void ShowDodge(Transform target);
  }
}
