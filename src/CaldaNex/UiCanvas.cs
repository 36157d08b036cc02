/*
 * Tags its GameObject as Interface in Awake.
 */
using UnityEngine;

namespace CaldaNex
{
    public class UiCanvas : MonoBehaviour
    {
        private void Awake()
        {
            tag = "Interface";
        }
    }
}
