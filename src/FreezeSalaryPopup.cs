/*
 * Shows the freeze offer popup. On injection it moves itself to the end of its siblings and
 * creates four freeze options for the same segment, at 6, 24, 72 and 168 hours. It then activates
 * itself and starts a coroutine that raises the canvas group's alpha to 1 after two frames. Close
 * destroys the popup together with the options parented under its container.
 */
using I2.Loc;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using MovementEffects;

using GameSparks.Core;

using CaldaNex;
using CaldaNex.Data.Common;
using CaldaNex.Interfaces;
using CaldaNex.Data.Salary;
using System.Collections.Generic;



public class FreezeSalaryPopup : MonoBehaviour
{
    public class Factory : PlaceholderFactory<Clipsegment, SalaryDetails, FreezeSalaryPopup>
    {
    }

    FreezeSalaryItem.Factory _freezeFactory;

    [SerializeField] RectTransform _container;

    [SerializeField] CanvasGroup _canvas;

    [Inject]
    public void Construct(FreezeSalaryItem.Factory freezeFactory, Clipsegment segment, SalaryDetails rewards, ICoroutineController coroutineController, ISalaryController salaryController)
    {
        transform.SetAsLastSibling();
        _freezeFactory = freezeFactory;
        _freezeFactory.Create(segment, 6, _container);
        _freezeFactory.Create(segment, 24, _container);
        _freezeFactory.Create(segment, 72, _container);
        _freezeFactory.Create(segment, 168, _container);

        this.gameObject.SetActive(true);

        coroutineController.RunCoroutine(ActivateNextFrame());
    }

    private IEnumerator<float> ActivateNextFrame()
    {
        // Two frames pass before the alpha changes, so the popup shows only after the frame in
        // which its options were created.
        yield return Timing.WaitForOneFrame;

        yield return Timing.WaitForOneFrame;
        _canvas.alpha = 1f;
    }

    public void Close()
    {
        Destroy(this.gameObject);
    }
}
