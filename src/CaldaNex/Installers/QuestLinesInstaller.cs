/*
 * Binds one QuestLineDialogueManager created at container start, and a factory that builds a
 * RestrictionEntry from RestrictionData using the entry prefab.
 */
using CaldaNex.View.QuestLine;
using UnityEngine;
using Zenject;

namespace CaldaNex.Installers
{
  public class QuestLinesInstaller : MonoInstaller
  {
    public GameObject RestrictionEntryPrefab;

    public override void InstallBindings()
    {
      Container.Bind<QuestLineDialogueManager>().AsSingle().NonLazy();

      Container.BindFactory<Data.Missions.RestrictionData, RestrictionEntry, RestrictionEntry.Factory>().FromComponentInNewPrefab(RestrictionEntryPrefab);
    }
  }
}
