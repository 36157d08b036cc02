using System.Collections.Generic;
using CaldaNex.Data.Battle.Character;
using UnityEngine;

namespace CaldaNex.Battle.Interfaces
{
    /// <summary>
    /// An effect that flies from its guard to targets.
    /// </summary>
    public interface IBattleEffectTargeted
    {
        GuardObject guardObject { get; set; }
        void SetTarget(List<Transform> targets);
    }
}
