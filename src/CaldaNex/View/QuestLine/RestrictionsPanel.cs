/*
 * Builds one entry per restriction with the injected factory and parents it under this object. The
 * entries are kept in a list so that the next Initialize can destroy them before building new
 * ones. Construct is called by injection before Initialize.
 */
using System.Collections.Generic;
using CaldaNex.Data.Missions;
using UnityEngine;
using Zenject;

namespace CaldaNex.View.QuestLine
{
    /// <summary>
    /// Lists restrictions, one RestrictionEntry each, under this object; a new list replaces the
    /// old one.
    /// </summary>
    public class RestrictionsPanel : MonoBehaviour
    {
        private readonly List<RestrictionEntry> _entries = new List<RestrictionEntry>();
        private RestrictionEntry.Factory _entryFactory;

        [Inject]
        private void Construct(RestrictionEntry.Factory entryFactory)
        {
            _entryFactory = entryFactory;
        }

        public void Initialize(List<RestrictionData> restrictions)
        {
            foreach (var entry in _entries)
            {
                // Unity makes an entry destroyed elsewhere compare equal to null, so such an entry
                // is skipped.
                if (entry != null)
                {
                    Destroy(entry.gameObject);
                }
            }

            _entries.Clear();
            foreach (var restriction in restrictions)
            {
                var entry = _entryFactory.Create(restriction);
                // Passing false keeps the entry's local position, rotation and scale under this
                // object rather than its world placement.
                entry.transform.SetParent(transform, false);
                _entries.Add(entry);
            }
        }
    }
}
