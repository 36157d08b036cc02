/*
 * Maintains a Cinemachine target group so a group camera frames the battle's guard units together
 * with a fixed set of reference targets. InitialiseBattleCamera empties the slot lists and makes
 * sure the scene camera has a CinemachineBrain. GetGuardSlots then collects the slots under both
 * holders and hands the guards found in them to SetNewTargetGroup. Every rebuild goes through
 * SetNewTargetGroup, which lists units first and appends copies of cameraReferenceTargets.
 * AddTarget and RemoveTarget strip the reference entries before rebuilding so they are not
 * doubled. The camera event listeners record whichever virtual camera became active.
 */
using System;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;
using Zenject;

public class BattleGroundCameraController : MonoBehaviour
{
    [Header("Slot Holders")] 
    public GameObject playerSlotHolder;
    public GameObject enemySlotHolder;
    public List<Transform> playerUnitSlots;
    public List<Transform> enemyUnitSlots;
    [Header("Guards")] 
    public int squadSize;
    public List<GameObject> playerGuards;  
    public List<GameObject> enemyGuards;
    
    [Header("Camera")] 
    public Camera battleSceneCamera;
    public CinemachineVirtualCamera introVirtualCamera;
    public CinemachineVirtualCamera battleGroupCamera;
    public CinemachineTargetGroup targetGroup;

    public CinemachineTargetGroup.Target[]
        cameraReferenceTargets;

    /// <summary>
    /// Array captured by GetDefualt_TargetGroup_Targets and put back by
    /// SetDefualt_TargetGroup_Targets. Rebuilds in this class assign a fresh array instead of
    /// editing the old one, so the stored array keeps the earlier entries. Restoring before
    /// anything was captured assigns null.
    /// </summary>
    private CinemachineTargetGroup.Target[] _defaultTargetGroup;
    
    //Do things based on Camera Events
    private CinemachineBrain _cameraBrain;
    private CinemachineVirtualCamera _currentVirtualCamera;

    /// <summary>
    /// Hands framing from the intro virtual camera to the group camera by switching their
    /// GameObjects on and off.
    /// </summary>
    void DisableIntroCamera()
    {
        battleGroupCamera.gameObject.SetActive(true);
        introVirtualCamera.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Must run before GetGuardSlots, which appends to these lists. Fresh lists stop a second pass
    /// from doubling the slots, although playerGuards and enemyGuards are not cleared here. A brain
    /// is added when the scene camera lacks one, because Cinemachine virtual cameras drive a Unity
    /// camera only through a CinemachineBrain.
    /// </summary>
    public void InitialiseBattleCamera()
    {
      
        playerUnitSlots = new List<Transform>();
        enemyUnitSlots = new List<Transform>();
        
        _cameraBrain = battleSceneCamera.GetComponent<CinemachineBrain>();
       
        if (_cameraBrain == null)
        {
            _cameraBrain = battleSceneCamera.gameObject.AddComponent<CinemachineBrain>();
        }
    }
    
    //Get Current Target Group for reset on skip purchase;
    private void GetDefualt_TargetGroup_Targets()
    {
        _defaultTargetGroup = targetGroup.m_Targets;
    }
    public void SetDefualt_TargetGroup_Targets()
    {
        targetGroup.m_Targets = _defaultTargetGroup;
    }

    public CinemachineTargetGroup.Target[] GetCurrentTargets()
    {
        return targetGroup.m_Targets;
    }
    
    void GetGuardSlots()
    {
        // Iterating a Transform visits only its direct children, so each child of a holder counts
        // as one slot.
        foreach (Transform _slot in playerSlotHolder.transform)
        {
         playerUnitSlots.Add(_slot);
        }
   
        foreach (Transform _slot in enemySlotHolder.transform)
        {
            enemyUnitSlots.Add(_slot);
        }

        GetGuardsFromSlots();
    }

    void GetGuardsFromSlots()
    {
        List<GameObject> guards = new List<GameObject>();
     
        foreach (Transform _guard in playerUnitSlots)
        {
          
            // A slot counts as occupied only when it has exactly two children, and the second
            // child (index 1) is taken as the guard. Slots with one or three children are skipped.
            // Guards are appended without clearing first, so a repeat pass adds them again.
            if (_guard.childCount == 2)
            {
                GameObject g = _guard.GetChild(1).gameObject;
                playerGuards.Add(g);
                guards.Add(g);
             
            }
        }


        foreach (Transform _guard in enemyUnitSlots)
        {
            if (_guard.childCount == 2)
            {
                GameObject g = _guard.GetChild(1).gameObject;
                enemyGuards.Add(g);
                guards.Add(g);
            }
        }
        
        // Player guards come before enemy guards in the rebuilt group.
        SetNewTargetGroup(guards);
    }

    public void CameraCutEvent_Listener(CinemachineBrain _brain)
    {
        Debug.Log("BattleGroundCameraController | CameraCutEvent_Listener: " + _brain);
        // The explicit cast throws InvalidCastException if the active camera is some other
        // ICinemachineCamera type. A null active camera simply stores null.
        _currentVirtualCamera = (CinemachineVirtualCamera) _brain.ActiveVirtualCamera;
    }

    /// <summary>
    /// Both branches assign the same field, so when to is non-null it wins. The from camera is kept
    /// only when to is null.
    /// </summary>
    public void CameraActivatedEvent_Listener(ICinemachineCamera from, ICinemachineCamera to)
    {
        if (from != null)
        {
            Debug.Log("BattleGroundCameraController | ActivatedEvent: switching From: " + from.VirtualCameraGameObject.name);
            _currentVirtualCamera = (CinemachineVirtualCamera) from;
        }
        
        if (to != null)
        {
            Debug.Log("ActivatedEvent: To : " + to.VirtualCameraGameObject.name);
            _currentVirtualCamera = (CinemachineVirtualCamera) to;

        }
    }
    
    
    /// <summary>
    /// Example: with guards A and B and three reference targets, the group becomes five entries. A
    /// and B come first with radius 1 and weight 1, followed by the references with their own
    /// radius and weight. An empty list leaves only the reference targets.
    /// </summary>
    public void SetNewTargetGroup(List<GameObject> newTargets)
    {
        List<CinemachineTargetGroup.Target> _groupTargets = new List<CinemachineTargetGroup.Target>();

        for (int i = 0; i < newTargets.Count; i++)
        {
            _groupTargets.Add(new CinemachineTargetGroup.Target()
            {
                //assign gameobject to target
                target = newTargets[i].transform,
                radius = 1,
                weight = 1
            });
        }

        for (int i = 0; i < cameraReferenceTargets.Length; i++)
        {
            _groupTargets.Add(new CinemachineTargetGroup.Target()
            {
                target = cameraReferenceTargets[i].target,
                radius = cameraReferenceTargets[i].radius,
                weight = cameraReferenceTargets[i].weight
            });
        }
        //reassign targets
        targetGroup.m_Targets = _groupTargets.ToArray();
    }

    public void RemoveTarget(GameObject target)
    {
        // The current array already holds the reference targets; they are skipped here because
        // the rebuild appends them again.
        CinemachineTargetGroup.Target[] _currentTargets =  GetCurrentTargets();
        List<GameObject> _targets = new List<GameObject>();
        // The comparison below is by GameObject. A reference target passed in is never found, so
        // it only produces the log message.
        for (int i = 0; i < _currentTargets.Length; i++)
        {
            if (!IsReferenceTarget(_currentTargets[i].target))
                _targets.Add(_currentTargets[i].target.gameObject); 
        }
        //check if target is part of group
        if (_targets.Contains(target))
        {
            //Remove from list
            _targets.Remove(target);
            //reset group
            SetNewTargetGroup(_targets);
        }
        else
        {
            
            Debug.Log("BattleGroundCameraController | RemoveTarget: " + target.gameObject.name + " is not a GroupTarget Target.");
        }
    }
    
    /// <summary>
    /// Uses the same filtering as RemoveTarget. A target already present is ignored without
    /// logging. A new one lands after the existing units and before the reference targets.
    /// </summary>
    public void AddTarget(GameObject target)
    {
        CinemachineTargetGroup.Target[] _currentTargets =  GetCurrentTargets();
        List<GameObject> _targets = new List<GameObject>();
        for (int i = 0; i < _currentTargets.Length; i++)
        {
            if (!IsReferenceTarget(_currentTargets[i].target))
                _targets.Add(_currentTargets[i].target.gameObject); 
        }
        //check if target is not yet part of group
        if (!_targets.Contains(target))
        {
            //Add to list
            _targets.Add(target);
            //reset group
            SetNewTargetGroup(_targets);
            
            Debug.Log("BattleGroundCameraController | AddTarget: " + target.gameObject.name + " added to the GroupTarget.");
        }
    }

  
    /// <summary>
    /// Linear search by Transform reference. A unit that shares a transform with a reference entry
    /// is treated as a reference and dropped by AddTarget and RemoveTarget.
    /// </summary>
    private bool IsReferenceTarget(Transform t)
    {
        for (int i = 0; i < cameraReferenceTargets.Length; i++)
        {
            if (cameraReferenceTargets[i].target == t) return true;
        }
        return false;
    }

    void Update()
    {
    }
}
