/*
 * Audio contract: one-shot or looping effects by id or clip, background music, volume and mute
 * state, and clearing audio by effect type.
 */
using System;
using CaldaNex.Data.Audio;
using UnityEngine;

namespace CaldaNex.Interfaces
{
  public interface IAudioController
  {
#pragma warning disable 0067
    event EventHandler<VolumeSettings> OnVolumeChanged;
#pragma warning restore 0067

    bool Mute { get; }

    void PlayEffect(int clip, bool loop);

    void PlayEffect(AudioClip clip, bool loop);

    /// <summary>
    /// Background clips loop unless loop is false, while PlayEffect requires the flag.
    /// </summary>
    void PlayBackground(int clip, bool loop = true);

    float EffectVolume { get; }

    float MusicVolume { get; }

    void ClearAudio<T>() where T : IAudioEffect;

    void ClearAllAudio();
  }
}
