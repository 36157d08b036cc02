/*
 * Declares drag elements that receive click and drag callbacks, and a manager that registers them
 * and looks one up by Transform.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace CaldaNex.View.Formation
{
    public interface ICustomDragEventElement
    {
        /// <summary>
        /// The lowercase name matches Unity's Component.transform, so a MonoBehaviour can satisfy
        /// it with its inherited property.
        /// </summary>
        Transform transform { get; }

        void OnClicked();
        void OnBeginDrag(Vector3 hitPosition);
        void OnDrag(Vector3 hitPosition, Tile tile = null, bool graphic = false);
        void OnEndDrag(Tile tile = null, FormationPanelUnit unit = null, GuardInteractionHandler guard = null);
    }

    public interface ICustomDragEventManager
    {
        void Register(ICustomDragEventElement element);
        void Unregister(ICustomDragEventElement element);
        ICustomDragEventElement Find(Transform owner);
    }
}
