using UnityEngine;

namespace CaldaNex.Battle.Interfaces
{
    /// <summary>
    /// A battle effect object (shot, fusion effect, status effect), known by its effect id.
    /// </summary>
    public interface IBattleEffect
    {
        GameObject gameObject { get; }
        int Id { get; set; }
        void Play();
        void Stop();
    }
}
