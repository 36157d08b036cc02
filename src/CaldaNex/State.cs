/*
 * Base ScriptableObject for screen states, with empty virtual hooks for loading an interface,
 * entering, exiting and per-frame updates, plus flags for data requests and main-menu status.
 */
using CaldaNex;
using UnityEngine;

namespace CaldaNex
{
public class State : ScriptableObject {
    
    public bool HasDataToRequest = false;
    public bool IsMainMenu = false;

    [HideInInspector]
    public GameObject loadedInterface;

    public virtual GameObject Load()
    {
        return null;
    }

    public virtual void Enter()
    {
        
    }

    public virtual void Exit()
    {
        
    }

    public virtual void Update()
    {
        
    }

    public virtual void FixedUpdate()
    {
        
    }

    public virtual void LateUpdate()
    {
        
    }
}
}
