using System;

namespace CaldaNex.View.Rewards
{
    /// <summary>
    /// The camera shake for an item of one rarity: noise gains and duration in seconds.
    /// </summary>
    [Serializable]
    public class ItemRarityShakeSettings
    {
        public float amplitudeGain;
        public float frequencyGain;
        public float shakeDuration;
    }
}
