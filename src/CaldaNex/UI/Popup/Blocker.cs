/*
 * Makes a blocker panel fill its anchors whenever it is enabled, and defines the signal that
 * reports a load's source, status and caller, plus flags for skipping the blocker or its graphic.
 */
using MovementEffects;
using UnityEngine;

namespace CaldaNex.UI.Popup
{
    public class Blocker : MonoBehaviour
    {
        public RectTransform spinner;

        void OnEnable()
        {
            // The cast throws if this object has a plain Transform, so the component must sit on a
            // UI element.
            var rt = (RectTransform)transform;

            // Zeroing both offsets makes the rect match its anchors exactly; with anchors at 0 and
            // 1 it covers the whole parent.
            rt.offsetMin = Vector2.zero;
            rt.offsetMax = Vector2.zero;
        }

        public enum Source
        {
            GameSparks,
            Device,
            Both
        }

        public enum Status
        {
            Loading,
            Failed,
            Complete
        }

        public class Signal
        {
            public readonly Source Source;
            public readonly Status Status;
            public readonly string Caller;
            public readonly bool IgnoreBlocker;
            public readonly bool ShowGraphic;

            public Signal(Source source, Status status, string caller, bool ignoreBlocker = false, bool showGraphic = true)
            {
                ShowGraphic = showGraphic;
                Source = source;
                Status = status;
                Caller = caller;
                IgnoreBlocker = ignoreBlocker;
            }
        }
    }
}
