/*
 * Concrete GuardObject subclass whose Awake does nothing.
 */
using CaldaNex.Data;
using CaldaNex.Data.Battle;
using CaldaNex.Data.Battle.Character;
using CaldaNex.Data.Battle.Signals;
using CaldaNex.UI;
using UnityEngine;
using Zenject;

namespace CaldaNex.Data.Battle.Character
{
    public class BaseGuard : GuardObject
    {
        public void Awake() {}
    }
}
