/*
 * Defines the enums used for shots: shot type, lifecycle state, path shape and special attack
 * pattern.
 */
using CaldaNex.Data.Battle.Character;
using CaldaNex.Interfaces;
using UnityEngine;

namespace CaldaNex.Particles.Shot
{
    #region Enums

    public enum ShotType
    {
        Standard,
        Special
    }

    public enum ShotState
    {
        Muzzle,
        Travelling,
        Impact
    }

    public enum PathType
    {
        Default,
        Lob,
        Wave,
        /// <summary>
        /// Null is an ordinary member of this enum and is distinct from C# null.
        /// </summary>
        Null
    }

    public enum SpecialPattern
    {
        None,
        IndividualProjectiles,
        Row,
        Column
    }

    #endregion
}
