/*
 * Shows guard models at two spawn points under switchable lighting. On Start it takes the three
 * lighting rigs from lightingController and fills both guard dropdowns with prefab names in the
 * order of guards. It then clears both spawn points and places the first guard at each. Every
 * frame, the lightSelector index decides which single rig is active. ChangeGuard and ChangeGuard2
 * swap the model at their spawn point for the prefab at their dropdown's index.
 */
using CaldaNex;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class VisualSettingsController : MonoBehaviour
{
    public LightingTypes lightingController;
    GameObject directionalLighting, dramaticLighting, threePointLighting, cameraMover;

    public List<GameObject> guards;

    public List<string> guardNameList;

    GameObject activeGuard;

    public GameObject spawnPoint;

    public GameObject spawnPoint2;


    public Dropdown lightSelector;

    public Dropdown guardSelector;
    public Dropdown guardSelector2;

    void Start()
    {
        directionalLighting = lightingController.directionalLighting;
        dramaticLighting = lightingController.dramaticLighting;
        threePointLighting = lightingController.threePointLighting;

        for(int i = 0; i < guards.Count; i++)
        {
            // Names are appended in the order of guards, so dropdown option i corresponds to
            // guards[i].
            guardNameList.Add(guards[i].name);
        }

        guardSelector.ClearOptions();
        guardSelector.AddOptions(guardNameList);

        guardSelector2.ClearOptions();
        guardSelector2.AddOptions(guardNameList);

        spawnPoint.transform.DestroyChildren();
        spawnPoint2.transform.DestroyChildren();

        // Both spawn points start with the first guard.
        Instantiate(guards[0], spawnPoint.transform);
        Instantiate(guards[0], spawnPoint2.transform);
    }

    void Update()
    {
        // Index 0 is directional, 1 dramatic and 2 three-point; any other value leaves the rigs as
        // they were.
        if(lightSelector.value == 0)
        {
            directionalLighting.SetActive(true);
            dramaticLighting.SetActive(false);
            threePointLighting.SetActive(false);
        }
        else if(lightSelector.value == 1)
        {
            directionalLighting.SetActive(false);
            dramaticLighting.SetActive(true);
            threePointLighting.SetActive(false);
        }
        else if(lightSelector.value == 2)
        {
            directionalLighting.SetActive(false);
            dramaticLighting.SetActive(false);
            threePointLighting.SetActive(true);
        }
    }

    public void ChangeGuard()
    {
        if(spawnPoint.transform.childCount > 0)
        {
            // The old model is removed before spawning, so the spawn point holds only the newly
            // chosen guard.
            spawnPoint.transform.DestroyChildren();
        }
        Instantiate(guards[guardSelector.value], spawnPoint.transform);
    }

    public void ChangeGuard2()
    {
        if (spawnPoint2.transform.childCount > 0)
        {
            spawnPoint2.transform.DestroyChildren();
        }
        Instantiate(guards[guardSelector2.value], spawnPoint2.transform);
    }
}
