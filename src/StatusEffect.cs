/*
 * Battle effect that wraps a particle system and tracks started and finished flags across Play,
 * Stop and Reset.
 */
using CaldaNex.Battle.Interfaces;
using CaldaNex.Effects;
using UnityEngine;

public class StatusEffect : MonoBehaviour, IBattleEffect
{
    public ParticleSystem particleSystem;
    public EffectType Type => EffectType.Other;

    int Identifier;
    public int Id
    {
        get => Identifier;
        set => Identifier = value;
    }

    public bool IsFinished { get; private set; }
    public bool HasStarted { get; private set; }
    GameObject IBattleEffect.gameObject => gameObject;
    /// <summary>
    /// Clears IsFinished and activates the GameObject before playing, so a finished or inactive
    /// effect can be replayed.
    /// </summary>
    public void Play()
    {
        IsFinished = false;
        gameObject.SetActive(true);
        
        particleSystem.Play();
        HasStarted = true;
    }

    public void Stop()
    {
        // Stop halts the particle system, clears the started flag and marks the effect finished.
        particleSystem.Stop();
        HasStarted = false;
        IsFinished = true;
    }

    /// <summary>
    /// Moves the effect back to its parent's origin and clears IsFinished, but leaves HasStarted
    /// and the particle system unchanged.
    /// </summary>
    public void Reset()
    {
        transform.localPosition = Vector3.zero;
        IsFinished = false;
    }
}
