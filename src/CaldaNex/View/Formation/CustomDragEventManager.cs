/*
 * Keeps the drag-event elements that components register while enabled, and maps a Transform back
 * to its element so a caller holding only a hit Transform can reach its handler.
 */
using UnityEngine;
using System.Collections.Generic;
using Zenject;
using CaldaNex;

namespace CaldaNex.View.Formation
{
    public class CustomDragEventManager: ICustomDragEventManager
    {
        private List<ICustomDragEventElement> _elements = new List<ICustomDragEventElement>();

        public ICustomDragEventElement Find(Transform owner) 
        {
            if (owner == null)
            {
                return null;
            }

            for (int i = 0; i < _elements.Count; i++)
            {
                // A null entry gives null here, which never equals the non-null owner, so it is
                // skipped; if two entries share a Transform, the first one wins.
                if (_elements[i]?.transform == owner)
                {
                    return _elements[i];
                } 
            }

            return null;
        }

        public void Register(ICustomDragEventElement element)
        {
            _elements.AddIfNotContained(element);
        }

        public void Unregister(ICustomDragEventElement element)
        {
            _elements.Remove(element);
        }
    }
}
