/*
 * When ActivateDialoguePopup is called, translates the serialized message key through the
 * localization controller. It then fires a notice popup Signal on the signal bus with that text
 * and the serialized button text id.
 */
using CaldaNex.Data.UI;
using CaldaNex.Interfaces;
using static CaldaNex.UI.Popup.NoticePopup;
using UnityEngine;
using Zenject;

public class TriggerNoticeMessagePopup : MonoBehaviour
{
    private SignalBus       _signalBus;
    private ILocalizationController _localization;

    [SerializeField] private string        _message;
    [SerializeField] private ButtonTextId _buttonTextId;
    
    [Inject]
    public void Construct(SignalBus signalBus, ILocalizationController localizationController) 
    {
        _localization = localizationController;
        _signalBus = signalBus;
    }
    
    public void ActivateDialoguePopup()
    {
        _signalBus.Fire(new Signal(_localization.GetTranslation(_message, null), _buttonTextId));
    }
}
