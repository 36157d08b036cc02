/*
 * ScriptableObject asset that stores an editable list of State assets.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CaldaNex
{
    public class AspectHolder : ScriptableObject
    {
        public List<State> states;
    }
}
