/*
 * Each frame, while currentStarLevel is between 1 and maxStarLevel, gives baseMesh that level's
 * material and enables that level's mesh, disabling every other listed mesh.
 */
using System.Collections.Generic;
using UnityEngine;

public class Guard_StarLevel_VisualController : MonoBehaviour
{
    public int currentStarLevel, maxStarLevel;

    public List<Material> starLevelMaterials;

    public List<SkinnedMeshRenderer> starLevelMeshes;

    public SkinnedMeshRenderer baseMesh;

    void Update()
    {
        // A level of 0, or one above maxStarLevel, leaves the current material and meshes as they
        // are.
        if(currentStarLevel > 0 && currentStarLevel <= maxStarLevel)
        {
            baseMesh.material = starLevelMaterials[currentStarLevel - 1];

            for (int i = 0; i < maxStarLevel; i++)
            {
                if (starLevelMeshes.Count > 0)
                {
                    // Levels are 1-based: level 2 uses element 1 of both lists.
                    starLevelMeshes[currentStarLevel-1].enabled = true;

                    // Compares by reference, so a mesh listed again in another slot stays enabled.
                    if (starLevelMeshes[i] != starLevelMeshes[currentStarLevel - 1])
                    {
                        starLevelMeshes[i].enabled = false;
                    }
                }
            }
        }
    }
}
