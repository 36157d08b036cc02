/*
 * Replaces a spawned fusion charge effect to match a dropdown. Index 0 only removes the current
 * effect, and index n removes it and instantiates list entry n-1 at this object's position and
 * rotation, so selection 2 spawns fusionChargeParticle[1].
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FusionChargeSwapper : MonoBehaviour
{
    public List<GameObject> fusionChargeParticle;
    private GameObject currentFusionCharge;
    public int fusionChargeLevel;
    public Dropdown fusionSelector;
    public void FusionChargeSwap()
    {
        fusionChargeLevel = fusionSelector.value;
        if (fusionChargeLevel == 0)
        {
            if (currentFusionCharge != null)
            {
                Destroy(currentFusionCharge);
            }
        }

        if (fusionChargeLevel > 0)
        {
            if (currentFusionCharge != null)
            {
                Destroy(currentFusionCharge);
            }

            currentFusionCharge = Instantiate(fusionChargeParticle[fusionChargeLevel - 1], transform.position, transform.rotation);
        }
    }
}
