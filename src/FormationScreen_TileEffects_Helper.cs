/*
 * Recolors a tile's particle effect. Awake caches the emission and main modules, so SetObstacle
 * depends on Awake having run. SetObstacle stops emission, clears live particles and restarts
 * emitting with a start color picked between the two enemy colors.
 */
using UnityEngine;

public class FormationScreen_TileEffects_Helper : MonoBehaviour
{
    public ParticleSystem effectParticleSystem;
    public Color[] playerColors = new Color[2];
    public Color[] enemyColors = new Color[2];

    private ParticleSystem.EmissionModule emission;
    private ParticleSystem.MainModule main;

    void Awake()
    {
        emission = effectParticleSystem.emission;
        main = effectParticleSystem.main;
    }

    public void SetObstacle()
    {
        emission.enabled = false;
        effectParticleSystem.Clear();
        var color = new ParticleSystem.MinMaxGradient(enemyColors[0], enemyColors[1]);
        color.mode = ParticleSystemGradientMode.TwoColors;
        main.startColor = color;
        emission.enabled = true;
    }
}
