/*
 * Keeps the attached AudioSource's volume in line with either the effect or the music volume from
 * the audio controller, chosen by the serialized type. Initialize reads the controller stored by
 * Construct, so it must run after injection. It applies the current volume and subscribes to
 * changes, and Dispose unsubscribes. Only volume is updated here.
 */
using System;
using CaldaNex.Data.Audio;
using CaldaNex.Interfaces;
using UnityEngine;
using Zenject;

namespace CaldaNex.Components
{
    [RequireComponent(typeof(AudioSource))]
    public class FGAudioObject : MonoBehaviour, IInitializable, IDisposable
    {
        public enum ClipType
        {
            Background,
            Effect
        }

        [SerializeField] private ClipType type;

        private AudioSource _source;

        private IAudioController _audioController;

        [Inject]
        public void Construct(IAudioController audioController, ISettingsController settingsController)
        {
            _audioController = audioController;
        }

        public void Initialize()
        {
            _source = GetComponent<AudioSource>();
            _audioController.OnVolumeChanged += AudioControllerOnOnVolumeChanged;
            if (type == ClipType.Effect)
            {
                _source.volume = _audioController.EffectVolume;
            }
            else if (type == ClipType.Background)
            {
                _source.volume = _audioController.MusicVolume;
            }
        }

        public void Dispose()
        {
            _audioController.OnVolumeChanged -= AudioControllerOnOnVolumeChanged;
        }

        /// <summary>
        /// Reads the controller's current volumes rather than the event argument.
        /// </summary>
        private void AudioControllerOnOnVolumeChanged(object sender, VolumeSettings settings)
        {
            if (type == ClipType.Effect)
            {
                _source.volume = _audioController.EffectVolume;
            }
            else if (type == ClipType.Background)
            {
                _source.volume = _audioController.MusicVolume;
            }
        }
    }
}
