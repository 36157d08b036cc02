/*
 * Stores a tutorial state chosen in the Inspector and exposes it read-only.
 */
namespace CaldaNex.UI.FTUE
{
    using Control;
    using UnityEngine;

    public class UsedInTutorialState : MonoBehaviour
    {
        [SerializeField] private ETutorialState _state;

        public ETutorialState State => _state;
    }
}
