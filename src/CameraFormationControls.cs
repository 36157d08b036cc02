/*
 * Connects on-screen controls to the injected placement camera controller when Construct runs.
 * Held left and right buttons call MoveLeft or MoveRight on every held event, ignoring its
 * argument. Two click buttons switch the controller to TopDown or Rail mode. Listeners are only
 * added, so each call to Construct adds another set.
 */
using CaldaNex.Components;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Zenject;

public class CameraFormationControls : MonoBehaviour
{
    private PlacementCameraControl _placementCameraControls;
    
    public UISelectableExtension MoveLeft;
    public UISelectableExtension MoveRight;

    public Button ActivateTopDown;
    public Button ActivateRail;
    
    
    [Inject]
    public void Construct(PlacementCameraControl placementCameraControl)
    {
        _placementCameraControls = placementCameraControl;
        
        MoveLeft.OnButtonHeld.AddListener((x) => { _placementCameraControls.MoveLeft(); });
        MoveRight.OnButtonHeld.AddListener((x) => { _placementCameraControls.MoveRight(); });
        
        ActivateTopDown.onClick.AddListener((() =>
        {
            _placementCameraControls.ChangeState(PlacementCameraControl.EPlacementCameraMode.TopDown);
        }));
        
        ActivateRail.onClick.AddListener((() =>
        {
            _placementCameraControls.ChangeState(PlacementCameraControl.EPlacementCameraMode.Rail);
        }));
    }
}
