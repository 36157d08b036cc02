/*
 * State that logs its name on load, enter and exit. Load returns interfaceToLoad, and Exit
 * immediately destroys the object held in loadedInterface.
 */
using CaldaNex;
using UnityEngine;

namespace CaldaNex
{
public class LoadInterfaceState : State {
    public GameObject interfaceToLoad;
    public string stateName;
    public override GameObject Load()
    {
        Debug.Log("Loading " + stateName);
        return interfaceToLoad;
    }

    public override void Enter()
    {
        Debug.Log("Entering " + stateName);
    }

    public override void Exit()
    {
        Debug.Log("Exiting " + stateName);
        Object.DestroyImmediate(loadedInterface);
    }
}
}
