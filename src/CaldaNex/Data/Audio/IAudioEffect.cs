using System;
using UnityEngine;

namespace CaldaNex.Data.Audio
{
    /// <summary>
    /// A sound being played (an effect or the background music); Dispose ends it.
    /// </summary>
    public interface IAudioEffect : IDisposable
    {
        void Play(AudioClip clip, bool loop);
    }
}
