/*
 * Creates battle effects by type and id. It caches the loaded prefab for each pair, so the
 * database lookup and asset load happen only the first time. On a cache miss, Create looks up the
 * meta record for that type, loads the prefab from its identifier and bundle, and stores the
 * prefab under the id. Every call creates a new instance through the DI container, so injection
 * runs on it, and then sets the instance's Id.
 */
using System;
using System.Collections.Generic;
using CaldaNex.Battle.Interfaces;
using CaldaNex.Data.DataBase;
using CaldaNex.Interfaces;
using UnityEngine;
using Zenject;

namespace CaldaNex.Effects
{
    public class FusionEffectFactory : PlaceholderFactory<EffectType, int, IBattleEffect>
    {
        private readonly DiContainer                                                                    _container;
        private readonly IAssetController                                                               _assetController;
        private readonly IDatabaseController                                                            _databaseController;
        private readonly Dictionary<EffectType, Dictionary<int, GameObject>>                           _loadedEffects;
        private readonly Dictionary<EffectType, List<int>>                                          _loadingEffects;

        public FusionEffectFactory(DiContainer container, IAssetController assetController, IDatabaseController databaseController)
        {
            // Only these three types are seeded. Any other EffectType makes _loadedEffects[type]
            // throw in Create before the switch's default case is reached.
            _loadedEffects      = new Dictionary<EffectType, Dictionary<int, GameObject>>()
            {
                {EffectType.Basic, new Dictionary<int, GameObject>()},
                {EffectType.Other, new Dictionary<int, GameObject>()},
                {EffectType.Special, new Dictionary<int, GameObject>()},
            };
            
            _loadingEffects     = new Dictionary<EffectType, List<int>>()
            {
                {EffectType.Basic, new List<int>()},
                {EffectType.Other, new List<int>()},
                {EffectType.Special, new List<int>()},
            };
            
            _container          = container;
            _databaseController = databaseController;
            _assetController    = assetController;
        }

        public void PreloadEffect(EffectType type, int id)
        {
        
        }

        private void OnBattleEffectLoaded(GameObject resource, int id, EffectType type)
        {
            if (_loadedEffects[type].ContainsKey(id))
            {
                return;
            }
            
            _loadedEffects[type].Add(id, resource);
            var effect          = resource.GetComponent<IBattleEffect>();
            effect.Id           = id;
            _container.InjectGameObject(resource);
            resource.SetActive(false);
        }

        public IBattleEffect Create(EffectType type, int id)
        {
            // Cache hit: for example, a second Create(Basic, 7) skips the database and asset calls
            // and only instantiates the stored prefab.
            if (_loadedEffects[type].TryGetValue(id, out var effect))
            {
                // InstantiatePrefab injects dependencies into the new copy. The cached prefab
                // itself is never handed out.
                var effectInstance = _container.InstantiatePrefab(effect);
                var battleEffect = effectInstance.GetComponent<IBattleEffect>();
                // The Id is set on every instance, because it is set per instance and not stored
                // in the cached prefab.
                battleEffect.Id = id;
                return battleEffect;
            }

            switch (type)
            {
                case EffectType.Basic:
                    // Each type reads its own meta table, but all three supply an Identifier and a
                    // Bundle that are used the same way.
                    var basicMeta = _databaseController.Lookup<BattleEffectBasicMeta>(id);
                    effect = _assetController.GetGameObject(basicMeta.Identifier, basicMeta.Bundle, true);
                    break;
                case EffectType.Special:
                    var specialMeta = _databaseController.Lookup<BattleEffectSpecialMeta>(id);
                    effect = _assetController.GetGameObject(specialMeta.Identifier, specialMeta.Bundle, true);
                    break;
                case EffectType.Other:
                    var otherMeta = _databaseController.Lookup<BattleEffectOtherMeta>(id);
                    effect = _assetController.GetGameObject(otherMeta.Identifier, otherMeta.Bundle, true);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }

            var instance                            = _container.InstantiatePrefab(effect).GetComponent<IBattleEffect>();
            instance.Id                             = id;
            // The prefab is cached only after instantiation succeeds, so a failing load or
            // instantiation leaves no entry and the next call tries again. Add cannot hit a
            // duplicate here, because TryGetValue has just missed for this id.
            _loadedEffects[type].Add(id, effect);
            
            return instance;
        }
    }
}
