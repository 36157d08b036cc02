/*
 * A ScriptableObject asset that only holds an array of strings.
 */
using CaldaNex.Battle.Interfaces;
using CaldaNex.Interfaces;
using UnityEngine;

namespace CaldaNex.Effects
{
    public class EffectsResource : ScriptableObject
    {
        public string[] effects;
    }
    
}
