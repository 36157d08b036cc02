/*
 * Forwards drag and click callbacks to the panel unit it is attached to. While enabled it
 * registers with the injected drag manager, so the manager can find it by its Transform.
 */
using System.Collections;
using UnityEngine;
using Zenject;

namespace CaldaNex.View.Formation
{
    public class GuardInteractionHandler : MonoBehaviour, ICustomDragEventElement
    {
        public FormationPanelUnit PanelUnit { get; set; } 
        /// <summary>
        /// Returns the component's own Transform, which is what the manager's Find compares
        /// against.
        /// </summary>
        Transform ICustomDragEventElement.transform => base.transform;
        [Inject] private ICustomDragEventManager Manager { get; set; }

        private void OnEnable()
        { 
            // If Manager is still null at enable time, the handler is not registered, and Find
            // cannot return it until a later enable.
            Manager?.Register(this);
        }

        private void OnDisable()
        { 
            Manager?.Unregister(this);
        }

        public void OnBeginDrag(Vector3 hitPosition)
        { 
            PanelUnit?.OnBeginDrag(hitPosition);
        }

        public void OnDrag(Vector3 hitPosition, Tile tile = null, bool graphic = false)
        { 
            PanelUnit?.OnDrag(hitPosition, tile, graphic);
        }

        public void OnEndDrag(Tile tile = null, FormationPanelUnit unit = null, GuardInteractionHandler guard = null) 
        { 
            PanelUnit?.OnEndDrag(tile, unit, guard); 
        }
        public void OnClicked()
        { 
            PanelUnit?.OnClicked();
        }

        public void SetPositionAndRotation(Tile tile)
        {
            StartCoroutine(DelayedSetPositionAndRotation(tile));
        }

        private IEnumerator DelayedSetPositionAndRotation(Tile tile)
        {
            // Waits one frame before moving. If the GameObject is deactivated first, the coroutine
            // stops and the move never happens.
            yield return null;
            transform.SetPositionAndRotation(
                tile.transform.position,
                tile.transform.rotation
            );
        }
    }
}
