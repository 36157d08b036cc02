/*
 * Zenject installer for battle objects. InstallBindings binds controllers, then memory pools, then
 * collections. The pools' prefabs are read from the BattlePrefabsCollection asset assigned in the
 * inspector.
 */
using CaldaNex.Battle;
using CaldaNex.ScriptableObjects;
using Zenject;

namespace CaldaNex.Installers
{
    public class BattleInstaller : MonoInstaller
    {
        public BattlePrefabsCollectionScriptableObject BattlePrefabsCollection;
        public override void InstallBindings()
        {
            BindControllers();
            BindMemoryPools();
            BindCollections();
        }

        private void BindControllers()
        {
            
        }

        private void BindMemoryPools()
        {
            // Each pool builds its items by instantiating a container prefab and taking its
            // component, so each prefab must carry that component.
            Container.BindMemoryPool<BattleExplosion, BattleExplosion.Pool>()
                .FromComponentInNewPrefab(BattlePrefabsCollection.BattleExplosionContainerPrefab);
            Container.BindMemoryPool<BattleFusionChargeEffect, BattleFusionChargeEffect.Pool>()
                .FromComponentInNewPrefab(BattlePrefabsCollection.BattleFusionChargeEffectContainerPrefab);
        }

        private void BindCollections()
        {
            // The collection asset is injected only into BattleExplosion; other types asking for
            // it get no binding from here.
            Container.Bind<BattlePrefabsCollectionScriptableObject>().FromInstance(BattlePrefabsCollection)
                .WhenInjectedInto<BattleExplosion>();
        }
    }
}
