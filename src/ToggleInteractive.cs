/*
 * Turns off interaction on a Toggle whenever it switches on and turns it back on when the Toggle
 * switches off, logging each change.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class ToggleInteractive : MonoBehaviour
{
    private Toggle _toggle;

    private void Awake()
    {
        _toggle = GetComponent<Toggle>();
        _toggle.onValueChanged.AddListener(ChangeState);
    }

    private void ChangeState(bool isActive)
    {
        Debug.Log(gameObject.name + " " + isActive.ToString());
        _toggle.interactable = !isActive;
    }
}
