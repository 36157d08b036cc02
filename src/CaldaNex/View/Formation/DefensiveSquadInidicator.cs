/*
 * Shows defensiveIcon only when this indicator's number equals the injected squad controller's
 * DefensiveSquadIndex. The check runs again each time the object is enabled, so a change to that
 * index appears on the next enable.
 */
using CaldaNex.Interfaces;
using UnityEngine;
using Zenject;

namespace CaldaNex.View.Formation
{
    public class DefensiveSquadInidicator : MonoBehaviour
    {
        public int number;
        public GameObject defensiveIcon;

        private ISquadController _squadController;

        [Inject]
        public void Constructor(ISquadController squadController) {
            _squadController = squadController;
        }

        private void OnEnable() {
            defensiveIcon.SetActive(_squadController.DefensiveSquadIndex == number);
        }
    }
}
