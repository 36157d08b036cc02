/*
 * Keeps a registry of fusion effects and pauses or resumes them together. Pausing also sets
 * Unity's global Time.timeScale to 0, and playing sets it back to 1, which stops or restores all
 * scaled time in the game.
 */
using System.Collections.Generic;
using CaldaNex.Effects;
using CaldaNex.Interfaces;
using UnityEngine;
using Zenject;

namespace CaldaNex.Control
{
    public class ParticleController : IParticleController, IRegisterFusionEffects
    {
        public bool IsPaused { get; private set; }

        private readonly List<FusionEffect> _fusionEffects;

        [Inject]
        public ParticleController()
        {
		    _fusionEffects = new List<FusionEffect>();
        }

        public void Play()
        {
            IsPaused = false;

            foreach (var effect in _fusionEffects)
            {
                effect.Play();
            }

            Time.timeScale = 1.0f;
        }

        public void Pause()
        {
            IsPaused = true;

            foreach (var effect in _fusionEffects)
            {
                effect.Pause();
            }

            Time.timeScale = 0.0f;
        }

        public void Register(FusionEffect effect)
        {
            // Duplicate registrations are ignored, so each effect gets exactly one Play or Pause
            // per call.
            if (!_fusionEffects.Contains(effect))
            {
                _fusionEffects.Add(effect);
            }
        }

        public void Unregister(FusionEffect effect)
        {
            if (_fusionEffects.Contains(effect))
            {
                _fusionEffects.Remove(effect);
            }
        }
    }
}
