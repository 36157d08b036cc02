/*
 * Registers a Zenject factory that makes a FormationPanelUnit for a given Unit by instantiating
 * UnitCardPrefab and taking that component from the new instance.
 */
using UnityEngine;
using Zenject;
using CaldaNex.View.Formation;
using CaldaNex.Data.Squads;

namespace CaldaNex.Installers
{
    public class FormationInstaller : MonoInstaller
    {
        /// <summary>
        /// Assigned in the inspector, this prefab must carry a FormationPanelUnit component for the
        /// factory to resolve.
        /// </summary>
        public GameObject UnitCardPrefab;

        public override void InstallBindings()
        {
            Container.BindFactory<Unit, FormationPanelUnit, FormationPanelUnit.Factory>()
            .FromComponentInNewPrefab(UnitCardPrefab);
        }
    }
}
