/*
 * Scene component that holds the camera container, friendly and enemy slot objects, a battle
 * target and the timeline controller. On injection it registers itself with the battle resource
 * handler.
 */
using System.Collections.Generic;
using CaldaNex.Battle.TimelinePlayer;
using CaldaNex.Interfaces;
using UnityEngine;
using Zenject;

namespace CaldaNex.Data.Battle
{
    public class BattleField : MonoBehaviour
    {
        public GameObject CameraContainer;
        public List<GameObject> friendlySlots = new List<GameObject>();
        public List<GameObject> enemySlots = new List<GameObject>();
        public Transform battleTarget;

        public TimelineController timelineController;
        IBattleResourceHandler _battleResourceHandler;

        /// <summary>
        /// Zenject calls this on injection. Other code reaches this field through the handler's
        /// BattleField property. The camera container is shown in every state but Formation, so
        /// CameraContainer must already be assigned.
        /// </summary>
        [Inject]
        public void Construct(IBattleResourceHandler battleResourceHandler, IStateMachineController stateMachineController)
        {
            _battleResourceHandler = battleResourceHandler;
            _battleResourceHandler.BattleField = this;

            CameraContainer.SetActive(stateMachineController.CurrentState != States.Formation);
        }
    }
}
