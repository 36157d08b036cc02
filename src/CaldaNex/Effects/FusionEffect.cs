/*
 * Base component for timed effects. Play activates the object and starts a sequence: wait
 * initialPause, run PlayParticles from a subclass, mark the effect finished, optionally call
 * OnHit, wait disposePause, then Stop. Stop and Reset both deactivate the object and move it back
 * to local zero. Subclasses react through OnPlay, OnPause, OnStop and OnReset. The effect
 * registers with the injected registry and unregisters when disabled.
 */
using System;
using System.Collections;
using CaldaNex.Battle.Interfaces;
using CaldaNex.Interfaces;
using UnityEngine;
using Zenject;

namespace CaldaNex.Effects
{
    public class FusionEffect : MonoBehaviour
    {
        public float duration ;
        public float initialPause;
        public float disposePause;
        public bool TriggerOnHit;
        public EffectType effectType;
        
        public bool IsRewinding { get; private set; }
        public bool IsFinished { get; protected set; }
        public bool IsPlaying { get; private set; }
        public bool IsPaused { get; private set; }
        public Action OnHit { get; set; }
        public bool HasStarted => IsPlaying;

        public EffectType Type => effectType;
    
        protected ParticleSystem ParticleSystem;
        protected float Timer;
        protected IBattleResourceHandler _BattleResourceHandler { get; private set; }
        private bool _wasPaused;
        private float _startTimeRewind;
        private float _particleStartTimeRewind;
        private IRegisterFusionEffects _register;
    
        [Inject]
        public virtual void Construct(IRegisterFusionEffects register, IBattleResourceHandler battleResourceHandler)
        {
            _BattleResourceHandler = battleResourceHandler;
            // ParticleSystem stays null when there is no such component, and Play and Pause check
            // for that.
            ParticleSystem = GetComponent<ParticleSystem>();
            _register = register;
            // OnEnable skips registration until this field is set. After that, every enable
            // registers and every disable unregisters.
            _register.Register(this);
        }

        protected virtual void OnEnable()
        {
            if (_register != null)
            {
                _register.Register(this);
            }
        }

        protected virtual void OnDisable()
        {
            if (_register != null)
            {
                _register.Unregister(this);
            }
        }
    
        public void Play()
        {
            // Calling Play again while playing does not restart the sequence. It only clears the
            // pause flags and resumes the particles, which is how a paused effect continues.
            if (!IsPlaying)
            {
                IsFinished = false;
                IsRewinding = false;
                Timer = 0;
                IsPlaying = true;
                // The object must be active before StartCoroutine, because Unity cannot start a
                // coroutine on an inactive GameObject.
                gameObject.SetActive(true);
                StartCoroutine(StartParticles());
            }
            _wasPaused = false;
            IsPaused = false;

            if (ParticleSystem)
            {
                ParticleSystem.Play(true);
            }
            
            OnPlay();
        }

        private IEnumerator StartParticles()
        {
            yield return new WaitForSeconds(initialPause);
            // The base PlayParticles throws, so every effect that is played needs a subclass
            // override. Nothing after this line runs until that coroutine finishes.
            yield return StartCoroutine(PlayParticles());
            IsFinished = true;
            // Example: initialPause 0.5, particles lasting 1 second, disposePause 0.2. OnHit fires
            // about 1.5 seconds after Play and Stop about 1.7 seconds after Play, when
            // TriggerOnHit is set and a handler exists.
            if (TriggerOnHit && OnHit != null)
            {
                OnHit();
            }
            
            yield return new WaitForSeconds(disposePause);
            // Stop deactivates the GameObject, which also ends the coroutines it is running.
            Stop();
        }

        protected virtual IEnumerator PlayParticles()
        {
            throw new Exception("please override this.");
        }

        public void Pause()
        {
            IsPaused = true;

            if (ParticleSystem)
            {
                ParticleSystem.Pause(true);
            }
            
            OnPause();
        }

        public void Stop()
        {
            // Stop and Reset do nothing when the effect is not playing, so calling either one
            // twice is harmless.
            if (!IsPlaying)
                return;
            IsFinished = true;
            IsRewinding = false;
            IsPlaying = false;
            IsPaused = true;
            transform.localPosition = Vector3.zero;
            gameObject.SetActive(false);
            OnStop();
        }

        /// <summary>
        /// Reset, unlike Stop, leaves IsFinished unchanged and zeroes Timer. Unity also calls a
        /// method named Reset in the editor when the component is reset, and this guard makes that
        /// call a no-op.
        /// </summary>
        public void Reset()
        {
            if (!IsPlaying)
                return;

            IsPaused = true;
            IsRewinding = false;
            IsPlaying = false;
            Timer = 0;
            transform.localPosition = Vector3.zero;
            gameObject.SetActive(false);
            OnReset();
        }
    
        protected virtual void OnPause()
        {
        
        }
    
        protected virtual void OnPlay()
        {
        
        }

        protected virtual void OnStop()
        {
        
        }

        protected virtual void OnReset()
        {
        
        }
    }
}
