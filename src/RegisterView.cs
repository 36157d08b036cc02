/*
 * View whose load and dispose only log; OnTOSClick opens the URL held in TOSLink, which defaults
 * to an empty string.
 */
using CaldaNex;
using CaldaNex.View;
using UnityEngine;

public class RegisterView : BaseView
{
    protected override void OnDispose()
    {
        Debug.Log("Hit register dispose");
    }

    protected override void OnLoad(params object[] parameters)
    {
        Debug.Log("Hit register load");
    }

    public string TOSLink = "";
    
    public void OnTOSClick()
    {
        Application.OpenURL(TOSLink);
    }
}
