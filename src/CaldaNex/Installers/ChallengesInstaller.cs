/*
 * Registers a Zenject factory that makes a ChallengeCard for a given Challenge by instantiating
 * ChallengeCardPrefab and taking its ChallengeCard component.
 */
using CaldaNex.Data.Missions;
using CaldaNex.Interfaces;
using CaldaNex.View.Challenges;
using CaldaNex.View.Inventory;
using UnityEngine;
using Zenject;

namespace CaldaNex.Installers
{
    public class ChallengesInstaller : MonoInstaller
    {
        public GameObject ChallengeCardPrefab;

        public override void InstallBindings()
        {
            Container.BindFactory<Challenge, ChallengeCard, ChallengeCard.Factory>()
                .FromComponentInNewPrefab(ChallengeCardPrefab);
        }
    }
}
