/*
 * Plays a shot effect from an owning guard toward a list of target guards, using child particle
 * systems for the muzzle, travel and impact stages. Play fetches the CoroutineController on the
 * same object and builds the time and particle wait helpers, then enters the muzzle stage. Each
 * projectile owns one slot in shotStates, and wait callbacks call IterateState to advance that
 * slot from Muzzle to Travelling to Impact. While a slot is Travelling, the Move coroutine steers
 * the travel particles every frame through ShotPaths. The impact stage starts OnGuardHit on the
 * hit guards and, once the impact particles finish, hands the effect to the owner's DisposeShot.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Battle.Interfaces;
using CaldaNex.Control;
using CaldaNex.Data.Battle.Character;
using CaldaNex.Effects;
using CaldaNex.Interfaces;
using UnityEngine;

namespace CaldaNex.Particles.Shot
{
    public class ShotEffect : MonoBehaviour, IShotState, IBattleEffectTargeted, IBattleEffect
    {
#pragma warning disable 0,414

        private ParticleSystem muzzleParticlePrefab;
        private ParticleSystem travelParticlePrefab;
        private ParticleSystem impactParticlePrefab;

        /// <summary>
        /// Determines the type of path the particle will take.
        /// </summary>
        public PathType pathType;
        /// <summary>
        /// Handles the spawning position of multiple projectiles
        /// </summary>
        public SpecialPattern specialPattern;

        /// <summary>
        /// When true, the muzzle wait is given waitTime as an extra argument; otherwise it waits on
        /// the particle system alone.
        /// </summary>
        private bool shouldUseWaitTime;
        [Range(0f, 1f)]
        private float waitTime;
        /// <summary>
        /// Speed handed to ShotPaths for every path type and to TimeWait when it times the travel
        /// stage.
        /// </summary>
        public float shotSpeed;

        private bool isFinished = false;

        /// <summary>
        /// Guards the shot is aimed at, in order. The last entry is the one whose OnGuardHit
        /// receives true. SetTarget replaces this list rather than copying into it.
        /// </summary>
        [HideInInspector] public List<GuardObject> targets = new List<GuardObject>();
        
        /// <summary>
        /// Owning guard, reached through the guardObject property. It receives ShotCallback and
        /// DisposeShot, and it is the raycast origin for FadeOutFriendlies.
        /// </summary>
        private GuardObject _guardObject;
        [HideInInspector] public int Identifier;

        /// <summary>
        /// One stage per projectile, indexed by the aIndex passed through the stage methods. Move
        /// polls its slot to know when travel ends.
        /// </summary>
        private List<ShotState> shotStates = new List<ShotState>();

        private List<GuardObject> _fadingGuards = new List<GuardObject>();
        
        public EffectType typeOfEffect;

        /// <summary>
        /// Both helpers are created in Play and used by every stage method, so Play must run first.
        /// </summary>
        private TimeWait _timeWait;
        private ParticleWait _particleWait;
        
        private CoroutineController _coroutineHelper;

        /// <summary>
        /// Compared against targets.Count in IterateState and reset to zero whenever the muzzle
        /// stage starts.
        /// </summary>
        private int numHits = 0;
        
        private IBattleResourceHandler _battleResourceHandler;

        /// <summary>
        /// Individual-projectile patterns spawn one projectile per target; every other pattern
        /// spawns a single projectile.
        /// </summary>
        public void ToMuzzleState()
        {
            numHits = 0;
            switch (specialPattern)
            {
                case SpecialPattern.IndividualProjectiles:
                    IndividualProjectilesMuzzle();
                    break;
                default:
                    SingleProjectileMuzzle();
                    break;
            }
        }

        public void ToTravelState(GuardObject aTarget, int aIndex)
        {
            shotStates[aIndex] = ShotState.Travelling;
            
            // Children are fetched by the integer value of the ShotState member, so the child
            // order under this object must match the enum values of Muzzle, Travelling and Impact.
            var go = gameObject.transform.GetChild((int) ShotState.Travelling);
            var particle = go.GetComponent<ParticleSystem>();
            particle.transform.localPosition = Vector3.zero;
            particle.transform.localEulerAngles = -aTarget.gameObjectToTarget.transform.localEulerAngles;
            particle.Play();
            
            // Move keeps steering while this slot stays Travelling. When ToImpactState changes the
            // slot, the loop ends and the travel particles are cleared.
            _coroutineHelper.StartCoroutine(Move(particle, aTarget.gameObjectToTarget, aIndex));
            // When TimeWait's callback fires for this distance and speed, the owner's ShotCallback
            // runs for the target, and its completion advances this slot to Impact.
            _timeWait.CalculateProjectileTime(transform.position, aTarget.gameObjectToTarget.transform.position, shotSpeed, () =>
            {
                guardObject.ShotCallback(aTarget, () =>
                {
                    IterateState(aTarget, aIndex);
                });
            });
        }

        /// <summary>
        /// Special effects choose a Column, Row or per-target impact by pattern, and a special
        /// effect with any other pattern plays no impact here. Non-special effects always use the
        /// per-target impact.
        /// </summary>
        public void ToImpactState(GuardObject aTarget, int aIndex)
        {
            shotStates[aIndex] = ShotState.Impact;
            
            var go = gameObject.transform.GetChild((int) ShotState.Impact);
            var particle = go.GetComponent<ParticleSystem>();

            if (typeOfEffect == EffectType.Special)
            {
                switch (specialPattern)
                {
                    case SpecialPattern.IndividualProjectiles:
                        SpecialIndividualProjectilesImpact(aTarget);
                        break;
                    case SpecialPattern.Column:
                        ColumnImpact();
                        break;
                    case SpecialPattern.Row:
                        RowImpact();
                        break;
                }
            }
            else
            {
                NormalIndividualProjectilesImpact(aTarget);
            }
        }

        /// <summary>
        /// Plays the impact child at every target in turn, moving the same particle system each
        /// time. OnGuardHit gets true only for the last target. The whole target list is used, not
        /// a single target.
        /// </summary>
        private void ColumnImpact()
        {
            for (var i = 0; i < targets.Count; i++)
            {
                var go = gameObject.transform.GetChild((int) ShotState.Impact);
                var particle = go.GetComponent<ParticleSystem>();

                particle.transform.position = targets[i].gameObjectToTarget.transform.position;
                particle.Play();
                if (i == targets.Count - 1) //last guard?
                {
                    _coroutineHelper.StartCoroutine(targets[i].OnGuardHit(true));
                }
                else
                {
                   _coroutineHelper.StartCoroutine(targets[i].OnGuardHit(false));
                }

                // The release wait is registered only while the impact particle is active in the
                // hierarchy; otherwise this call path does not reach DisposeShot.
                if (particle.gameObject.activeInHierarchy)
                {
                    _particleWait.WaitForSystem(particle, () => ReleaseShot(guardObject));
                }
            }
            
        }

        /// <summary>
        /// Returns this effect to the guard passed in, which is the owning guard at each call site.
        /// </summary>
        private void ReleaseShot(GuardObject guard)
        {
            guard.DisposeShot(this);
        }

        /// <summary>
        /// Same steps as ColumnImpact, run over the whole target list.
        /// </summary>
        private void RowImpact()
        {
            for (var i = 0; i < targets.Count; i++)
            {
                var go = gameObject.transform.GetChild((int) ShotState.Impact);
                var particle = go.GetComponent<ParticleSystem>();
                particle.transform.position = targets[i].gameObjectToTarget.transform.position;
                particle.Play();

                if (i == targets.Count - 1) //last guard?
                {
                    _coroutineHelper.StartCoroutine(targets[i].OnGuardHit(true));
                }
                else
                {
                    _coroutineHelper.StartCoroutine(targets[i].OnGuardHit(false));
                }

                if (particle.gameObject.activeInHierarchy)
                {
                    _particleWait.WaitForSystem(particle, () => ReleaseShot(guardObject));
                }
            }
        }

        /// <summary>
        /// Impact for one projectile of a special shot. The target gets OnGuardHit(true) only when
        /// it is, by reference, the last entry of targets.
        /// </summary>
        private void SpecialIndividualProjectilesImpact(GuardObject aTarget)
        {
            var go = gameObject.transform.GetChild((int) ShotState.Impact);
            var particle = go.GetComponent<ParticleSystem>();
            particle.transform.position = aTarget.gameObjectToTarget.transform.position;
            particle.Play();

            if (aTarget == targets[targets.Count - 1]) //last guard?
            {
                _coroutineHelper.StartCoroutine(aTarget.OnGuardHit(true));
            }
            else
            {
               _coroutineHelper.StartCoroutine(aTarget.OnGuardHit(false));
            }

            if (particle.gameObject.activeInHierarchy)
            {
                _particleWait.WaitForSystem(particle, () => ReleaseShot(guardObject));
            }
        }

        /// <summary>
        /// Same steps as SpecialIndividualProjectilesImpact, used for every non-special effect.
        /// </summary>
        private void NormalIndividualProjectilesImpact(GuardObject aTarget)
        {
            var go = gameObject.transform.GetChild((int) ShotState.Impact);
            var particle = go.GetComponent<ParticleSystem>();
            particle.transform.position = aTarget.gameObjectToTarget.transform.position;
            particle.Play();

            if (aTarget == targets[targets.Count - 1]) //last guard?
            {
                _coroutineHelper.StartCoroutine(aTarget.OnGuardHit(true));
            }
            else
            {
                _coroutineHelper.StartCoroutine(aTarget.OnGuardHit(false));
            }

            if (particle.gameObject.activeInHierarchy)
            {
                _particleWait.WaitForSystem(particle, () => ReleaseShot(guardObject));
            }
        }

        /// <summary>
        /// Runs once per frame until the slot leaves Travelling. maxDistanceDelta is the distance
        /// at the start and stays fixed; for example, a target 10 units away gives Lob 10 for the
        /// whole flight.
        /// </summary>
        public virtual IEnumerator Move(ParticleSystem aSystem, GameObject aTarget, int aIndex)
        {
            var maxDistanceDelta = (aTarget.transform.position - aSystem.transform.position).magnitude;
            
            while (shotStates[aIndex] == ShotState.Travelling)
            {
                switch (pathType)
                {
                    case PathType.Default:
                        ShotPaths.StraightPath(aSystem, aTarget, shotSpeed);
                        break;
                    case PathType.Lob:
                        ShotPaths.Lob(aSystem, aTarget, shotSpeed, maxDistanceDelta);
                        break;
                    case PathType.Wave:
                        ShotPaths.Wave(aSystem, aTarget, shotSpeed);
                        break;
                    // The Null path leaves particle velocities as the system sets them.
                    case PathType.Null:
                        break;
                }

                yield return null;
            }

            // Stops emission and clears the live particles once the slot has moved on.
            aSystem.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        }
        
        /// <summary>
        /// Advances one projectile's slot by one step. This depends on Muzzle, Travelling and
        /// Impact being consecutive enum values, so that Muzzle becomes Travelling and Travelling
        /// becomes Impact.
        /// </summary>
        public void IterateState(GuardObject aTarget = null, int aIndex = 0)
        {
            if (numHits >= targets.Count) //max hits
            {
                Stop();
                shotStates.Clear();
            }

            shotStates[aIndex]++;
            switch (shotStates[aIndex])
            {
                case ShotState.Muzzle:
                    ToMuzzleState();
                    break;
                case ShotState.Travelling:
                    ToTravelState(aTarget, aIndex);
                    break;
                case ShotState.Impact:
                    ToImpactState(aTarget, aIndex);
                    break;
            }
        }

        /// <summary>
        /// Casts a ray from the owning guard's target object along this effect's forward axis. The
        /// first hit is recorded when its collider is tagged Guard and the owner calls that guard
        /// friendly.
        /// </summary>
        protected void FadeOutFriendlies()
        {
           
            if (Physics.Raycast(_guardObject.gameObjectToTarget.transform.position, transform.forward, out RaycastHit hit))
            {
                if (hit.collider.tag == "Guard")
                {
                    if (_guardObject.IsGuardFriendly(hit.collider.GetComponent<GuardObject>()))
                    {
                        _fadingGuards.Add(hit.collider.GetComponent<GuardObject>());
                    }
                }
            }
        }

        protected void FadeInFriendlies()
        {
            for (var i = 0; i < _fadingGuards.Count; i++)
            {
                
            }

            // Empties the list that FadeOutFriendlies fills.
            _fadingGuards.Clear();
        }

        public EffectType Type { get { return typeOfEffect; } }

        public int Id
        {
            get { return Identifier;}
            set { Identifier = value; }
        }

        public bool IsFinished { get { return isFinished; } }

        public bool HasStarted { get; private set; }

        public GuardObject guardObject { get { return _guardObject; } set { _guardObject = value; } }

        /// <summary>
        /// Must be called before any stage method, because it builds the coroutine helpers the
        /// stages use. It then shows the object and starts the muzzle stage.
        /// </summary>
        public void Play()
        {
            _coroutineHelper = gameObject.GetComponent<CoroutineController>();
            _timeWait = new TimeWait(_coroutineHelper);
            _particleWait = new ParticleWait(_coroutineHelper);
            
            gameObject.SetActive(true);
            ToMuzzleState();
            HasStarted = true;
        }

        /// <summary>
        /// Only sets the flags; running coroutines and particles are not stopped here.
        /// </summary>
        public void Stop()
        {
            isFinished = true;
            HasStarted = false;
        }

        private void SingleProjectileMuzzle()
        {
            // The slot index is read before the add, so each closure captures this projectile's
            // own slot; with an empty list it is 0. The shot travels to targets[0], so at least
            // one target is needed.
            var index = shotStates.Count;
            shotStates.Add(ShotState.Muzzle);
            
            var go = gameObject.transform.GetChild((int) ShotState.Muzzle);
            var particle = go.GetComponent<ParticleSystem>();
            particle.transform.localPosition = Vector3.zero;
            particle.Play();
            if (shouldUseWaitTime)
            {
                _particleWait.WaitForSystem(particle, waitTime, () => IterateState(targets[0], index));
            }
            else
            {
                _particleWait.WaitForSystem(particle, () => IterateState(targets[0], index));
            }
        }

        private void IndividualProjectilesMuzzle()
        {
            // One slot per target. With three targets and an empty list, slots 0, 1 and 2 each get
            // their own target. The same muzzle child is replayed for every target.
            foreach (var enemy in targets)
            {
                var index = shotStates.Count;
                shotStates.Add(ShotState.Muzzle);
                
                var go = gameObject.transform.GetChild((int) ShotState.Muzzle);
                var particle = go.GetComponent<ParticleSystem>();
                // Reparents the muzzle particle under this object so that the zero local position
                // puts it at this effect's origin.
                particle.transform.SetParent(gameObject.transform);
                particle.transform.localPosition = Vector3.zero;
                particle.Play();
                if (shouldUseWaitTime)
                {
                    _particleWait.WaitForSystem(particle, waitTime, () => IterateState(enemy, index));
                }
                else
                {
                    _particleWait.WaitForSystem(particle, () => IterateState(enemy, index));
                }
            }
        }

        /// <summary>
        /// Stores the caller's list itself, so later changes to that list change the targets.
        /// </summary>
        public void SetTarget(List<GuardObject> aTargets)
        {
            targets = aTargets;
        }

        public void Reset()
        {

        }

        /// <summary>
        /// Keeps only the transforms that carry a GuardObject, in their original order.
        /// </summary>
        public void SetTarget(List<Transform> targets)
        {
            this.targets = targets.Where(t => t.GetComponent<GuardObject>() != null).Select(t => t.GetComponent<GuardObject>()).ToList();
        }
    }
}
