/*
 * Builds random mock squads for a battle look-dev scene and frames them with a Cinemachine target
 * group. Start makes sure the battle camera has a CinemachineBrain, snapshots the target group's
 * targets, and collects one slot Transform per child of each slot holder. This must run before the
 * button handler, which reads both slot lists. CreateRandomSquads_Button destroys the previous
 * squads, picks random prefabs and assigns them to distinct random slots. It then instantiates
 * them and replaces the group's targets with the new guards followed by the fixed reference
 * targets. playerGuards and enemyGuards first hold prefabs and are then swapped for the spawned
 * instances.
 */
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;

public class BattleScene_LookDev_Helper : MonoBehaviour
{
    [Header("Guard Prefabs")]
    public List<GameObject> guardObjs;
   
    [Header("Slot Holders")]
    public GameObject playerSlotHolder;
    public GameObject enemySlotHolder;
    /// <summary>
    /// Filled in Start by GetGuardSlots; the indices returned by CreateRandomFormation point into
    /// these lists.
    /// </summary>
    private List<Transform> playerUnitSlots;
    private List<Transform> enemyUnitSlots;

    [Header("Guards")]
    public int squadSize;
    /// <summary>
    /// Compared by reference in CreateGuardsInFormation and DestroySquad to tell which side a list
    /// belongs to, so the exact list instance passed in matters.
    /// </summary>
    public List<GameObject> playerGuards;
    public List<GameObject> enemyGuards;

    [Header("Camera")]
    public Camera battleSceneCamera;
    public CinemachineTargetGroup targetGroup;
    /// <summary>
    /// Appended after the guards on every rebuild, so the camera keeps framing these fixed points
    /// as well.
    /// </summary>
    public CinemachineTargetGroup.Target[] cameraReferenceTargets;

    /// <summary>
    /// Holds the target array as it was when Start ran.
    /// </summary>
    private CinemachineTargetGroup.Target[] _defaultTargetGroup;
    private CinemachineBrain _cameraBrain;
    /// <summary>
    /// Set by CameraActivatedEvent_Listener to the last camera it was told about.
    /// </summary>
    private CinemachineVirtualCamera _currentVirtualCamera;


    // Start is called before the first frame update
    void Start()
    {
        InitialiseBattleCamera();
        GetDefualt_TargetGroup_Targets();
        playerUnitSlots = new List<Transform>();
        enemyUnitSlots = new List<Transform>();
        GetGuardSlots();
    }

    public void InitialiseBattleCamera()
    {
        // Reuses an existing brain so that a second one is not added to the camera.
        _cameraBrain = battleSceneCamera.GetComponent<CinemachineBrain>();

        if (_cameraBrain == null)
        {
            _cameraBrain = battleSceneCamera.gameObject.AddComponent<CinemachineBrain>();
        }
    }

    public void CameraCutEvent_Listener(CinemachineBrain _brain)
    {
        Debug.Log("CameraCutEvent_Listener: "+_brain);
    }

    /// <summary>
    /// The "to" camera is handled last, so when both are given _currentVirtualCamera ends on the
    /// newly active camera. Both casts need the cameras to be CinemachineVirtualCamera instances.
    /// </summary>
    public void CameraActivatedEvent_Listener(ICinemachineCamera from, ICinemachineCamera to)
    {
        if (from != null)
        {
            Debug.Log("ActivatedEvent: switching From: " + from.VirtualCameraGameObject.name);
            _currentVirtualCamera = (CinemachineVirtualCamera)from;
        }
        

        if (to != null)
        {
            Debug.Log("ActivatedEvent: To : " + to.VirtualCameraGameObject.name);
            _currentVirtualCamera = (CinemachineVirtualCamera)to;
        }

    }

    private void GetDefualt_TargetGroup_Targets()
    {
        // Keeps the array the group held at Start; AddTargetsToGroupTarget later assigns a new
        // array rather than editing this one, so this stays the original set.
        _defaultTargetGroup = targetGroup.m_Targets;
    }
   
    /// <summary>
    /// Takes only the first child of each direct child of a holder, so every slot object needs at
    /// least one child; slot order follows hierarchy order.
    /// </summary>
    private void GetGuardSlots()
    {
        // Get Guard Slot
        foreach (Transform slot in playerSlotHolder.transform)
        {
            // First child is the Guard Slot Child
            playerUnitSlots.Add(slot.GetChild(0));
        }


        foreach (Transform slot in enemySlotHolder.transform)
        {
            // First child is the Guard Slot Child
            enemyUnitSlots.Add(slot.GetChild(0));


        }

    }

    /// <summary>
    /// Picks guardCount prefabs at random with repeats allowed; the int overload of Random.Range
    /// excludes its upper bound, so every index is in range. The slots argument is not read.
    /// </summary>
    private List<GameObject> CreateRandomMockFormation(List<Transform> slots,int guardCount)
    {
       

        List<GameObject> GuardsInForamation = new List<GameObject>();

        for (int i = 0; i < guardCount; i++)
        {
            // Get Random Guard Obj
            int randomIndex = UnityEngine.Random.Range(0, guardObjs.Count);
            GameObject guardObj = guardObjs[randomIndex];

            // Add Into our Formation
            GuardsInForamation.Add(guardObj);
        }


        return GuardsInForamation;
    }

    /// <summary>
    /// Returns formationSize distinct slot indices, rerolling any index already chosen; with 5
    /// slots and a size of 3 it might return [4, 0, 2]. If formationSize is larger than
    /// slots.Count, the reroll loop never finishes.
    /// </summary>
    private List<int> CreateRandomFormation(List<Transform> slots, int formationSize)
    {

        // Create the Formation
        List<int> formationIndex = new List<int>();

        for (int i = 0; i < formationSize; i++)
        {
            int newUnitPos = UnityEngine.Random.Range(0, slots.Count);

            // Check if it already exist within our formation
            while (formationIndex.Contains(newUnitPos))
            {
                newUnitPos = UnityEngine.Random.Range(0, slots.Count);
            }


            // Add it to the formation
            formationIndex.Add(newUnitPos);
        }


        return formationIndex; 
    }

    /// <summary>
    /// Spawns guards[i] into slot formation[i], so formation needs at least guards.Count entries.
    /// The side is chosen by reference equality with playerGuards, and any other list is treated as
    /// the enemy side.
    /// </summary>
    private void CreateGuardsInFormation(List<GameObject> guards, List<int> formation)
    {
        List<Transform> slots = new List<Transform>();

        // Pick Player Slots
        if (guards == playerGuards)
        {
            slots = playerUnitSlots;
        }
        else
        {
            slots = enemyUnitSlots;
        }

        // Create the Guards
        List<GameObject> GuardsInSlots = new List<GameObject>();

        for (int i = 0; i < guards.Count; i++)
        {
            // Get the slot the guard is meant to be in
            Transform slot = slots[formation[i]];

            // Raises each spawn one unit above its slot.
            Vector3 newTrans = new Vector3(0, 1, 0);
            GameObject newGuard = Instantiate(guards[i], slot.transform.position + newTrans, slot.transform.rotation);
            // worldPositionStays true keeps that raised world position after parenting to the
            // slot.
            newGuard.transform.SetParent(slot, true);

            // Add to our group of Guards
            GuardsInSlots.Add(newGuard);
        }


        // Update our Lists
        if(guards == playerGuards)
        {
            // Replaces the prefab list with the spawned instances, so the next DestroySquad call
            // removes scene objects.
            playerGuards = GuardsInSlots;
        }
        else
        {
            enemyGuards = GuardsInSlots;
        }

        
    }

    /// <summary>
    /// Destroys every object in the list, then resets that side's list. A list that is not
    /// playerGuards is taken as the enemy side.
    /// </summary>
    private void DestroySquad(List<GameObject> guards)
    {
        bool isAPart = false;
        // Pick Player Slots
        if (guards == playerGuards)
        {
            isAPart = true;
        }


        for (int i = 0; i < guards.Count; i++)
        {
            Destroy(guards[i].gameObject);
        }

        // Update our Lists
        if (isAPart)
        {
            playerGuards = new List<GameObject>();
        }
        else
        {
            enemyGuards = new List<GameObject>();
        }

    }

    // Button use
    public void CreateRandomSquads_Button()
    {

        // Delete the Guards already there
        DestroySquad(playerGuards);
        DestroySquad(enemyGuards);



        // Both lists now hold the chosen prefabs; CreateGuardsInFormation must receive these same
        // list objects for its side check to work.
        playerGuards = CreateRandomMockFormation(playerUnitSlots, squadSize);
        enemyGuards = CreateRandomMockFormation(enemyUnitSlots, squadSize);

        // Create our Formations
        List<int> playerFormationInts = CreateRandomFormation(playerUnitSlots, playerGuards.Count);
        CreateGuardsInFormation(playerGuards, playerFormationInts);


        List<int> enemyFormationInts = CreateRandomFormation(enemyUnitSlots, enemyGuards.Count);
        CreateGuardsInFormation(enemyGuards, enemyFormationInts);

        // Create the cameraTargetGroup
        List<GameObject> combinedGuards = new List<GameObject>(playerGuards);

        combinedGuards.AddRange(enemyGuards);
        // In the target group, player guards come first, then enemy guards.
        AddTargetsToGroupTarget(combinedGuards);
    }


    // Update is called once per frame
    void Update()
    {
       

    }


    /// <summary>
    /// Builds a fresh array in which each guard has radius 1 and weight 1, followed by copies of
    /// cameraReferenceTargets. It replaces every earlier target in the group.
    /// </summary>
    private void AddTargetsToGroupTarget(List<GameObject> newTargets)
    {
       

        List<CinemachineTargetGroup.Target> updateTargetGroupTargets = new List<CinemachineTargetGroup.Target>();
        for (int i = 0; i < newTargets.Count; i++)
        {
            updateTargetGroupTargets.Add(new CinemachineTargetGroup.Target()
            {
                target = newTargets[i].transform,
                radius = 1.0f,
                weight = 1.0f
            });
        }

        for (int i = 0; i < cameraReferenceTargets.Length; i++)
        {
            updateTargetGroupTargets.Add(new CinemachineTargetGroup.Target()
            {
                target = cameraReferenceTargets[i].target,
                radius = cameraReferenceTargets[i].radius,
                weight = cameraReferenceTargets[i].weight
            });
        }

        targetGroup.m_Targets = updateTargetGroupTargets.ToArray();
    }

  
}
