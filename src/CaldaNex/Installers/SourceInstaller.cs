/*
 * Binds two prefab factories. Source entries are built from SourceEntryData and source shards from
 * CreationParams, each instantiating its own prefab per call.
 */
using CaldaNex.View.Source;
using UnityEngine;
using Zenject;

namespace CaldaNex.Installers
{
  public class SourceInstaller : MonoInstaller
  {
    public GameObject SourceEntryPrefab;
    public GameObject SourceShardPrefab;

    public override void InstallBindings()
    {
      Container.BindFactory<SourceEntry.SourceEntryData, SourceEntry, SourceEntry.Factory>().FromComponentInNewPrefab(SourceEntryPrefab);
      Container.BindFactory<SourceShard.CreationParams, SourceShard, SourceShard.Factory>().FromComponentInNewPrefab(SourceShardPrefab);
    }
  }
}
