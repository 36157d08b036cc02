using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using UnityEngine.UI;

namespace CaldaNex.Components
{
    /// <summary>
    /// Helper class to set the state of the Selectable interactable bool
    /// </summary>
    public class SelectableInteractableSetter : MonoBehaviour
    {
        /// <summary>
        /// Applies _state to _selectable each time this object is enabled. A missing Selectable is
        /// skipped.
        /// </summary>
        [SerializeField]
        private Selectable _selectable;
    
        [SerializeField]
        private bool _state;

        private void OnEnable()
        {
            if (_selectable != null)
            {
                _selectable.interactable = _state;
            }
        }

    }
}
