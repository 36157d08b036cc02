using UnityEngine;

namespace CaldaNex.Signals
{
    /// <summary>
    /// Asks battle particles and texts to return to their pools, under Parent.
    /// </summary>
    public class ParticleDespawnSignal
    {
        public readonly Transform Parent;

        public ParticleDespawnSignal(Transform parent)
        {
            Parent = parent;
        }
    }
}
