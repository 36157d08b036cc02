/*
 * MonoBehaviour holding the turn event data that a turn-phase timeline track binds to.
 */
using CaldaNex.Data.Battle;
using UnityEngine;

namespace CaldaNex.Battle.Events {
    public class BattleTurnEventDataContainer : MonoBehaviour {
        public BattleTurnEventData Data;
    }
}
