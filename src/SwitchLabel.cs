/*
 * Remembers the last toggle state and binds it to the Localize component. While the object is
 * enabled, each localization event binds that stored state again, so a language switch reapplies
 * it.
 */
using CaldaNex;
using I2.Loc;
using UnityEngine;

public class SwitchLabel : MonoBehaviour
{
    [SerializeField] private Localize _localize;

    private bool state;

    public void ToggleText(bool toggle)
    {
        state = toggle;
        _localize.BindState(toggle);
    }

    private void OnEnable()
    {
        LocalizationManager.OnLocalizeEvent += LocalizationManager_OnLocalizeEvent;
    }

    private void LocalizationManager_OnLocalizeEvent()
    {
        _localize.BindState(state);
    }

    private void OnDisable()
    {
        LocalizationManager.OnLocalizeEvent -= LocalizationManager_OnLocalizeEvent;
        
    }
}
