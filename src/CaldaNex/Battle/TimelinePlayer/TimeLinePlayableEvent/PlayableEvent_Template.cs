/*
 * MonoBehaviour with the same event hooks as the timeline attack events. Aim_Event and
 * Attack_Event only log the current time. FireFX yields once and ends, and Hit_Event does nothing.
 */
using System;
using System.Collections;
using CaldaNex.Data.Battle.Character;
using UnityEngine;

namespace CaldaNex.Battle.TimelinePlayer.TimeLinePlayableEvent
{
    public class PlayableEvent_Template : MonoBehaviour
    {
        public TimelineController director;
        
        public void Aim_Event()
        {
            Debug.Log($"Aim_Event @ {DateTime.Now}");
        }

        public void Attack_Event()
        {
            Debug.Log($"Attack_Event @ {DateTime.Now}");
        }

        public IEnumerator FireFX(GuardObject unit, int burstSize, float rateOfFire)
        {
            yield return null;
        }

        public void Hit_Event()
        {
        }
    }
}
