/*
 * At injection, shows the current squad's signature unit pilot portrait on the assigned image and
 * makes it opaque white. If any step of that lookup chain throws, the image is made fully clear
 * instead, and no image at all means nothing is done.
 */
using CaldaNex.Interfaces;
using UnityEngine.UI;
using Zenject;

public class SetSpriteToSignatureGuard : UnityEngine.MonoBehaviour
{
    public UnityEngine.UI.Image _pilot;

    [Inject]
    public void Construct(ISquadController squadController, IAssetController assetController)
    {
        if (_pilot == null) return;
        
        try
        {
            _pilot.overrideSprite =
                assetController.GetPilotPortrait(squadController.CurrentSquad.SignatureUnit.Pilot.Value.Id.Value);
            _pilot.color = UnityEngine.Color.white;
        }
        catch (System.Exception)
        {
            _pilot.color = UnityEngine.Color.clear;
        }
    }
}
