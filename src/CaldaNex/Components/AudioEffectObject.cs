/*
 * A sound-effect player created through its Zenject factory. Construct finds or adds an
 * AudioSource and applies the controller's effect volume and mute state. While the object is
 * enabled, volume-change events refresh only the enabled and mute states. The volume itself is set
 * in Construct and again in each Play. A non-looping clip destroys the object shortly after it
 * ends.
 */
using System;
using CaldaNex.Data.Audio;
using UnityEngine;
using Zenject;
using CaldaNex.Interfaces;

namespace CaldaNex.Components
{
    public class AudioEffectObject : MonoBehaviour, IAudioEffect, IDisposable
    {
        private IAudioController _audioController;
        private AudioSource _audioSource;
        public bool IsBackground => false;

        [Inject]
        public void Construct(IAudioController audioController)
        {
            _audioController = audioController;
            _audioSource = gameObject.GetComponent<AudioSource>();

            if (_audioSource == null)
            {
                _audioSource = gameObject.AddComponent<AudioSource>();
            }

            // Zero effect volume or mute turns the source off entirely.
            _audioSource.enabled = !_audioController.Mute && _audioController.EffectVolume > 0;
            _audioSource.volume = _audioController.EffectVolume;

            _audioSource.mute = _audioController.Mute;
        }

        /// <summary>
        /// Only the enabled and mute flags are reapplied here; the event argument is not read.
        /// </summary>
        private void ChangeVolume(object sender, VolumeSettings args)
        {
            _audioSource.enabled = !_audioController.Mute && _audioController.EffectVolume > 0;
            _audioSource.mute = _audioController.Mute;
        }

        private void OnEnable()
        {
            if (_audioController != null)
            {
                _audioController.OnVolumeChanged += ChangeVolume;
            }
        }

        private void OnDisable()
        {
            _audioController.OnVolumeChanged -= ChangeVolume;
        }

        public void Play(AudioClip clip, bool loop)
        {
            _audioSource.volume = _audioController.EffectVolume;
            _audioSource.loop = loop;
            _audioSource.clip = clip;
            _audioSource.Play();
            if (!loop)
            {
                // The 0.1 s margin keeps the object alive until the clip has finished; a 1.5 s
                // clip is destroyed 1.6 s after Play.
                Destroy(gameObject, clip.length + .1f);
            }
        }

        public void Dispose()
        {
            // Unity's overloaded null check makes Dispose a no-op once the component has been
            // destroyed.
            if (this == null)
            {
                return;
            }

            if (gameObject)
            {
                Destroy(gameObject);
            }
        }

        public class Factory : PlaceholderFactory<AudioEffectObject>
        {
        }
    }
}
