/*
 * Each time it is enabled, writes the character controller's Name into a legacy UI Text, a
 * TextMeshPro label, or both, whichever is on this object.
 */
using CaldaNex.Interfaces;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class UserNameLabel : MonoBehaviour 
{ 
    private Text             _labelText;
    private TMPro.TextMeshProUGUI _labelTMP;
    private ICharacterController _characterController;
    
    [Inject]
    public void Construct(ICharacterController aCharacterController) 
    {
        _characterController = aCharacterController;
    }

    private void OnEnable() 
    {
        // Components are fetched again on every enable, and _characterController must already be
        // injected before the first enable.
        _labelText = GetComponent<Text>();
        _labelTMP  = GetComponent<TMPro.TextMeshProUGUI>();

        if (_labelText != null) 
        {
            _labelText.text = _characterController.Name;
        }

        if (_labelTMP != null) 
        {
            _labelTMP.text = _characterController.Name;
        }
    }
}
