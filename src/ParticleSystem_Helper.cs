/*
 * On each enable, clears the assigned particle system and reapplies the configured start colour,
 * particle cap and emission rate. Emission is switched off while these values change and switched
 * back on afterwards; the module structs write through to the system.
 */
using UnityEngine;

public class ParticleSystem_Helper: MonoBehaviour
{
    public ParticleSystem pSystem;
    public Color mainColor;
    public int maxParticles;
    public float rateOverTime;

    private void OnEnable()
    {
        pSystem.Clear();
        ParticleSystem.MainModule pSytemMainModule = pSystem.main;
        ParticleSystem.EmissionModule pSytemEmissionModule = pSystem.emission;

        pSytemEmissionModule.enabled = false;

        pSytemMainModule.startColor = mainColor;
        pSytemMainModule.maxParticles = maxParticles;
        pSytemEmissionModule.rateOverTime = rateOverTime;

        pSytemEmissionModule.enabled = true;


    }
}
