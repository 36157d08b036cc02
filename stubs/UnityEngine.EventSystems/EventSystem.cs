// Stand-in for UnityEngine.EventSystems.EventSystem, the raycasters and input modules: selection and UI raycasts, no device input.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> Systems = new List<EventSystem>();
        private GameObject _selected;
        private bool _selecting;

        public static EventSystem current
        {
            get
            {
                Systems.RemoveAll(s => s == null);
                return Systems.FirstOrDefault(s => s.isActiveAndEnabled);
            }
            set
            {
                Systems.Remove(value);
                Systems.Insert(0, value);
            }
        }

        public bool sendNavigationEvents { get; set; } = true;
        public int pixelDragThreshold { get; set; } = 10;

        public BaseInputModule currentInputModule
        {
            get { return GetComponent<BaseInputModule>(); }
        }

        public GameObject currentSelectedGameObject
        {
            get { return _selected; }
        }

        public bool alreadySelecting
        {
            get { return _selecting; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!Systems.Contains(this)) Systems.Add(this);
        }

        protected override void OnDisable()
        {
            Systems.Remove(this);
            base.OnDisable();
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            // A call made while a selection is already in progress is dropped without any message,
            // whereas Unity logs an error before returning.
            if (_selecting || selected == _selected) return;
            _selecting = true;
            ExecuteEvents.Execute(_selected, pointer, ExecuteEvents.deselectHandler);
            _selected = selected;
            ExecuteEvents.Execute(_selected, pointer, ExecuteEvents.selectHandler);
            _selecting = false;
        }

        /// <summary>Asks every active raycaster for the UI under the pointer, topmost first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (BaseRaycaster raycaster in BaseRaycaster.Active())
            {
                raycaster.Raycast(eventData, raycastResults);
            }
            // Hits are ordered only by sortingOrder, then depth, both highest first; Unity's
            // comparer also weighs camera depth, sorting layer, distance and index, so ties and
            // mixed cameras can order differently here.
            List<RaycastResult> sorted = raycastResults.OrderByDescending(r => r.sortingOrder).ThenByDescending(r => r.depth).ToList();
            raycastResults.Clear();
            raycastResults.AddRange(sorted);
        }

        public bool IsPointerOverGameObject()
        {
            return IsPointerOverGameObject(-1);
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            var module = currentInputModule as PointerInputModule;
            return module != null && module.IsPointerOverGameObject(pointerId);
        }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        private static readonly List<BaseRaycaster> Raycasters = new List<BaseRaycaster>();

        internal static BaseRaycaster[] Active()
        {
            Raycasters.RemoveAll(r => r == null);
            return Raycasters.Where(r => r.IsActive()).ToArray();
        }

        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!Raycasters.Contains(this)) Raycasters.Add(this);
        }

        protected override void OnDisable()
        {
            Raycasters.Remove(this);
            base.OnDisable();
        }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        protected EventSystem eventSystem
        {
            get { return GetComponent<EventSystem>(); }
        }

        public abstract void Process();

        public virtual bool IsPointerOverGameObject(int pointerId)
        {
            return false;
        }
    }

    /// <summary>Keeps the last event data of each pointer; the start's taps go through here.</summary>
    public abstract class PointerInputModule : BaseInputModule
    {
        public const int kMouseLeftId = -1;

        protected Dictionary<int, PointerEventData> m_PointerData = new Dictionary<int, PointerEventData>();

        protected bool GetPointerData(int id, out PointerEventData data, bool create)
        {
            if (!m_PointerData.TryGetValue(id, out data) && create)
            {
                data = new PointerEventData(eventSystem) { pointerId = id };
                m_PointerData.Add(id, data);
                return true;
            }
            return false;
        }

        protected PointerEventData GetLastPointerEventData(int id)
        {
            GetPointerData(id, out PointerEventData data, false);
            return data;
        }

        public override bool IsPointerOverGameObject(int pointerId)
        {
            PointerEventData data = GetLastPointerEventData(pointerId);
            return data != null && data.pointerEnter != null;
        }
    }

    public class StandaloneInputModule : PointerInputModule
    {
        /// <summary>
        /// Process does nothing in this stub, so no mouse, touch or key input ever produces events,
        /// unlike Unity's module, which reads input and sends pointer and navigation events each
        /// frame.
        /// </summary>
        public override void Process()
        {
        }
    }
}
