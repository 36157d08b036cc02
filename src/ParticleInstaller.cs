/*
 * Zenject installer that sets up as many as three memory pools for timeline effects, each only
 * when its prefab is assigned. It also binds a checker that asserts at teardown that no pooled
 * object is still active. Muzzle and impact pools share the Timeline_Particle pool type and are
 * told apart only by their ids.
 */
using System.Collections.Generic;
using CaldaNex.Battle.TimelinePlayer;
using CaldaNex.Effects;
using ModestTree;
using Sirenix.OdinInspector;
using UnityEngine;
using Zenject;

public class ParticleInstaller : MonoInstaller
{
    [TabGroup("Emitter")]
    public GameObject EmitterPrefab;
    [TabGroup("Emitter")]
    public int InitialcountOfMuzzel;

    [TabGroup("Travel")] 
    public GameObject TavelPrefab;
    [TabGroup("Travel")]
    public int InitialCountOfTravel;
    
    [TabGroup("Hit")]
    public GameObject HitPrefab;
    [TabGroup("Hit")]
    public int InitialCountOfHit;
   
    public override void InstallBindings()
    {
        // Bound to its interfaces and copied into every subcontainer, so each container runs its
        // own late-dispose check over its local pools.
        Container.BindInterfacesTo<PoolCleanupChecker>().AsSingle().CopyIntoAllSubContainers().NonLazy();

        if (EmitterPrefab)
        {
            // Pre-creates InitialcountOfMuzzel instances and grows by one when all are in use;
            // only Timeline_PlayableEvent can inject it.
            Container.BindMemoryPool<Timeline_Particle, Timeline_Particle.Pool>().WithId("muzzle")
                .WithInitialSize(InitialcountOfMuzzel)
                .ExpandByOneAtATime()
                .FromComponentInNewPrefab(EmitterPrefab)
                .WhenInjectedInto<Timeline_PlayableEvent>();
        }
        

        if (TavelPrefab)
        {
            Container.BindMemoryPool<Timeline_ProjectileBase, Timeline_ProjectileBase.Pool>().WithId("projectile")
                .WithInitialSize(InitialCountOfTravel)
                .ExpandByOneAtATime()
                .FromComponentInNewPrefab(TavelPrefab)
                .WhenInjectedInto<Timeline_PlayableEvent>();
        }


        if (HitPrefab)
        {
            Container.BindMemoryPool<Timeline_Particle, Timeline_Particle.Pool>().WithId("impact")
                .WithInitialSize(InitialCountOfHit)
                .ExpandByOneAtATime()
                .FromComponentInNewPrefab(HitPrefab)
                .WhenInjectedInto<Timeline_PlayableEvent>();
        }
    }

    public class PoolCleanupChecker : ILateDisposable
    {
        readonly List<IMemoryPool> _poolFactories;

        /// <summary>
        /// Optional and local, so only pools bound in the checker's own container are checked.
        /// </summary>
        public PoolCleanupChecker([Inject(Optional = true, Source = InjectSources.Local)] List<IMemoryPool> poolFactories)
        {
            _poolFactories = poolFactories;
        }

        /// <summary>
        /// Runs after regular disposal; any pool with a nonzero NumActive fails the assertion,
        /// which names the pool and its item type.
        /// </summary>
        public void LateDispose()
        {
            foreach (var pool in _poolFactories)
            {
                Assert.IsEqual(pool.NumActive, 0,
                    "Found active objects in pool '{0}' during dispose.  Did you forget to despawn an object of type '{1}'?"
                        .Fmt(pool.GetType(), pool.ItemType));
            }
        }
    }
}
