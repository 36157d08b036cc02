/*
 * A music player created through its Zenject factory. Construct finds or adds an AudioSource and
 * copies the controller's music volume and mute state onto it. While the object is enabled, it
 * listens for volume changes and applies those settings again. Play starts a clip, and a
 * non-looping clip destroys the whole object just after it ends.
 */
using System;
using CaldaNex.Data.Audio;
using CaldaNex.Interfaces;
using UnityEngine;
using Zenject;

namespace CaldaNex.Components
{
    public class AudioBackgroundMusicObject : MonoBehaviour, IAudioEffect, IDisposable
    {
        private IAudioController _audioController;
        private AudioSource _audioSource;

        public bool IsBackground => true;

        [Inject]
        public void Construct(IAudioController audioController)
        {
            _audioController = audioController;
            _audioSource = gameObject.GetComponent<AudioSource>();

            if (_audioSource == null)
            {
                _audioSource = gameObject.AddComponent<AudioSource>();
            }

            // The source is turned off when audio is muted or music volume is zero, so silent
            // music does not play at all.
            _audioSource.enabled = !_audioController.Mute && _audioController.MusicVolume > 0;
            _audioSource.volume = _audioController.MusicVolume;

            _audioSource.mute = _audioController.Mute;
        }

        /// <summary>
        /// Reapplies enabled state, volume and mute.
        /// </summary>
        private void ChangeVolume(object sender, EventArgs args)
        {
            _audioSource.enabled = !_audioController.Mute && _audioController.MusicVolume > 0;
            _audioSource.volume = _audioController.MusicVolume;
            _audioSource.mute = _audioController.Mute;
        }

        private void OnEnable()
        {
            if (_audioController != null)
            {
                // If the controller has not been injected yet, no handler is attached on this
                // enable.
                _audioController.OnVolumeChanged += ChangeVolume;
            }
        }

        private void OnDisable()
        {
            _audioController.OnVolumeChanged -= ChangeVolume;
        }

        public void Play(AudioClip clip, bool loop)
        {
            _audioSource.volume = _audioController.MusicVolume;
            _audioSource.loop = loop;
            _audioSource.clip = clip;
            _audioSource.Play();
            if (!loop)
            {
                // The extra 0.1 s lets the clip finish before the object is removed. For example,
                // a 2 s clip is destroyed 2.1 s after Play.
                Destroy(gameObject, clip.length + .1f);
            }
        }

        public void Dispose()
        {
            // `this != null` uses Unity's overloaded check, so Dispose does nothing if the
            // component is already destroyed.
            if (this != null && gameObject != null)
            {
                Destroy(gameObject);
            }
        }

        public class Factory : PlaceholderFactory<AudioBackgroundMusicObject>
        {
        }
    }
}
