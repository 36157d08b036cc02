/*
 * Plays sounds on objects created by factories. An int clip id is resolved to AudioMeta and loaded
 * as an AudioClip through IAssetController, then played on a new background-music or effect object
 * that is kept in a list until disposed. Volume settings arrive as VolumeSettings signals on the
 * SignalBus; they are stored and re-broadcast through OnVolumeChanged, and the EffectVolume and
 * MusicVolume getters turn them into output levels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Components;
using CaldaNex.Data.Audio;
using CaldaNex.Data.DataBase;
using CaldaNex.Interfaces;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;

namespace CaldaNex.Control
{
	public sealed class AudioController : IAudioController
	{
		private readonly List<IAudioEffect> _audioDisposables;

		private bool _musicMuted;
		private bool _effectsMuted;

		private readonly SignalBus _signalBus;
		private readonly IAssetController _assetController;
		private readonly IDatabaseController _databaseController;
		private readonly AudioEffectObject.Factory _effectFactory;
		private readonly AudioBackgroundMusicObject.Factory _backgroundMusicFactory;

		public bool Mute { get; private set; }
		private float _effectVolume;
		private float _musicVolume;

		public event EventHandler<VolumeSettings> OnVolumeChanged;

		[Inject]
		public AudioController(SignalBus signalBus, IAssetController assetController, IDatabaseController databaseController, AudioEffectObject.Factory effectFactory, AudioBackgroundMusicObject.Factory backgroundMusicFactory)
		{
			_signalBus = signalBus;
			_audioDisposables = new List<IAudioEffect>();

			_assetController = assetController;
			_databaseController = databaseController;
			_effectFactory = effectFactory;
			_backgroundMusicFactory = backgroundMusicFactory;

			_signalBus.Subscribe<VolumeSettings>(OnVolumeSettingsChanged);
		}

		/// <summary>
		/// A channel counts as muted when its own mute flag is set or its volume is 0 or below.
		/// </summary>
		private void OnVolumeSettingsChanged(VolumeSettings args)
		{
			Mute = args.Mute;
			_effectVolume = args.EffectVolume;
			_musicVolume = args.MusicVolume;
			
			_effectsMuted = args.MuteEffects || _effectVolume <= 0;
			_musicMuted = args.MuteMusic || _musicVolume <= 0;

			OnVolumeChanged?.Invoke(this, args);
		}

		/// <summary>
		/// The stored volume is scaled by 0.2, so a setting of 1 plays at 0.2 and 0.5 plays at 0.1;
		/// a muted channel returns 0.
		/// </summary>
		public float EffectVolume => _effectsMuted ? 0 : _effectVolume * .2f;

		public float MusicVolume => _musicMuted ? 0 : _musicVolume * .2f;

		public void PlayEffect(int clip, bool loop)
		{
			GenerateAudioObject(clip, loop, false);
		}

		public void PlayEffect(AudioClip clip, bool loop)
		{
			GenerateAudioObject(clip, loop, false);
		}

		public void PlayBackground(int clip, bool loop)
		{
			GenerateAudioObject(clip, loop, true);
		}

		/// <summary>
		/// An unknown id logs a warning, while a clip that fails to load returns without a log.
		/// </summary>
		private void GenerateAudioObject(int clip, bool loop, bool background)
		{
			var audioMeta = _databaseController.Lookup<AudioMeta>(clip);
			
			if (audioMeta == null)
			{
				Debug.LogWarning($"Audio clip {clip} not found.");
				return;
			}
			
			var audioClip = _assetController.GetAudioClip(audioMeta.Identifier, audioMeta.Bundle, true);
			
			if (audioClip == null)
			{
				return;
			}
			
			GenerateAudioObject(audioClip, loop, background);
		}

		private void GenerateAudioObject(AudioClip clip, bool loop, bool background)
		{
			if (clip == null)
			{
				return;
			}

			// Each call creates a new object from the factory and keeps it in _audioDisposables
			// until one of the Clear methods disposes of it.
			IAudioEffect audioEffect = background ? _backgroundMusicFactory.Create() : (IAudioEffect) _effectFactory.Create();
			audioEffect.Play(clip, loop);
			
			_audioDisposables.Add(audioEffect);
		}

		/// <summary>
		/// Disposes only entries of type T; for example,
		/// ClearAudio&lt;AudioBackgroundMusicObject&gt;() stops music and leaves effects playing.
		/// </summary>
		public void ClearAudio<T>() where T : IAudioEffect
		{
			_audioDisposables.RemoveAll(IsDestroyed);

			foreach (var item in _audioDisposables.Where(item => item is T))
			{
				item.Dispose();
			}

			// Disposed entries of type T are removed, along with any that Unity has destroyed.
			_audioDisposables.RemoveAll(item => item is T || IsDestroyed(item));
		}

		/// <summary>
		/// The cast to UnityEngine.Object lets Unity's overloaded == report destroyed objects as
		/// null, which a plain null check on the interface would not catch.
		/// </summary>
		private static bool IsDestroyed(IAudioEffect item)
		{
			return item == null || (item is UnityEngine.Object unityObject && unityObject == null);
		}

		/// <summary>
		/// Destroyed entries are dropped first, so Dispose is called only on live objects; then the
		/// list is emptied.
		/// </summary>
		public void ClearAllAudio()
		{
			_audioDisposables.RemoveAll(IsDestroyed);

			foreach (var disposable in _audioDisposables)
			{
				disposable.Dispose();
			}

			_audioDisposables.Clear();
		}
	}
}
