// Stand-in for UnityEngine.GameObject: components, activity down the hierarchy, tags, layers and messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public enum PrimitiveType
    {
        Sphere,
        Capsule,
        Cylinder,
        Cube,
        Plane,
        Quad
    }

    public sealed partial class GameObject : Object
    {
        [ThreadStatic] internal static GameObject Constructing;

        internal readonly List<Component> ComponentList = new List<Component>();
        private bool _activeSelf = true;
        internal int SceneHandle;
        private Transform _transform;

        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when a tag that is not defined
        /// in the tag manager is set.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool isStatic { get; set; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, SceneManager.TargetScene().handle, true)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, SceneManager.TargetScene().handle, false)
        {
            foreach (Type t in components)
            {
                if (t == typeof(RectTransform) || GetComponent(t) == null) AddComponentInternal(t, false);
            }
            Activate();
        }

        internal GameObject(string name, int sceneHandle, bool activate)
        {
            this.name = name;
            AddComponentInternal(typeof(Transform), false);
            MoveToScene(sceneHandle);
            if (activate) Activate();
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (_destroyed || !_activeSelf) return false;
                Transform parent = _transform.parent;
                if (parent != null) return parent.gameObject.activeInHierarchy;
                return SceneManager.IsLive(SceneHandle);
            }
        }

        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public Scene scene
        {
            get { return SceneManager.FromHandle(transform.root.gameObject.SceneHandle); }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value || _destroyed) return;
            if (value)
            {
                _activeSelf = true;
                Activate();
            }
            else
            {
                bool was = activeInHierarchy;
                if (was) Engine.Deactivate(this);
                _activeSelf = false;
            }
        }

        internal void Activate()
        {
            if (activeInHierarchy) Engine.ActivateTree(this);
        }

        internal void MoveToScene(int handle)
        {
            if (_transform.parent != null) return;
            SceneManager.RemoveRoot(this);
            SceneHandle = handle;
            SceneManager.AddRoot(this);
        }

        internal void MoveToScene(Scene scene)
        {
            bool wasActive = activeInHierarchy;
            MoveToScene(scene.handle);
            if (!wasActive) Activate();
        }

        public bool CompareTag(string value)
        {
            return tag == value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Component c = AddComponentInternal(componentType, true);
            return c;
        }

        internal Component AddComponentInternal(Type type, bool activate)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t != null && !t.IsAbstract && GetComponent(t) == null) AddComponentInternal(t, activate);
                }
            }
            if (typeof(Transform).IsAssignableFrom(type) && _transform != null)
            {
                if (type == typeof(RectTransform) && !(_transform is RectTransform))
                {
                    ReplaceTransform(new RectTransformFactory(this).Create());
                }
                return _transform;
            }
            GameObject previous = Constructing;
            Constructing = this;
            Component component;
            try
            {
                component = NewComponent(type);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException ?? e;
            }
            finally
            {
                Constructing = previous;
            }
            Serializer.ApplyDefaults(component);
            ComponentList.Add(component);
            if (component is Transform t0) _transform = t0;
            if (activate && activeInHierarchy) Engine.ActivateComponent(component);
            return component;
        }

        private struct RectTransformFactory
        {
            private readonly GameObject _go;

            public RectTransformFactory(GameObject go)
            {
                _go = go;
            }

            public RectTransform Create()
            {
                GameObject previous = Constructing;
                Constructing = _go;
                try
                {
                    return new RectTransform();
                }
                finally
                {
                    Constructing = previous;
                }
            }
        }

        private void ReplaceTransform(RectTransform rect)
        {
            Transform old = _transform;
            rect.CopyFrom(old);
            ComponentList[ComponentList.IndexOf(old)] = rect;
            _transform = rect;
            old._destroyed = true;
        }

        internal void RemoveComponent(Component c)
        {
            ComponentList.Remove(c);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in ComponentList)
            {
                if (!c._destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public Component GetComponent(string type)
        {
            return ComponentList.FirstOrDefault(c => !c._destroyed && c.GetType().Name == type);
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            return ComponentList.Where(c => !c._destroyed).OfType<T>().ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            return ComponentList.Where(c => !c._destroyed && type.IsInstanceOfType(c)).ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponents<T>());
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentInChildren(type, false);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return null;
            Component own = GetComponent(type);
            if (own != null) return own;
            foreach (Transform child in _transform.Children)
            {
                Component c = child.gameObject.GetComponentInChildren(type, includeInactive);
                if (c != null) return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponentsInChildren<T>(includeInactive));
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            GetComponentsInChildren(false, results);
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return GetComponentsInChildren(type, false);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var list = new List<Component>();
            CollectInChildren(type, includeInactive, list);
            return list.ToArray();
        }

        private void CollectInChildren(Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !activeInHierarchy) return;
            list.AddRange(GetComponents(type));
            foreach (Transform child in _transform.Children)
            {
                child.gameObject.CollectInChildren(type, includeInactive, list);
            }
        }

        public T GetComponentInParent<T>()
        {
            return (T)(object)GetComponentInParent(typeof(T));
        }

        /// <summary>
        /// includeInactive is ignored, so inactive parents are always searched, unlike Unity, which
        /// skips them unless the flag is true.
        /// </summary>
        public T GetComponentInParent<T>(bool includeInactive)
        {
            return GetComponentInParent<T>();
        }

        /// <summary>
        /// Components on inactive objects up the chain are returned too, while Unity's overload
        /// without the flag returns only components on active objects.
        /// </summary>
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = _transform; t != null; t = t.parent)
            {
                Component c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public T[] GetComponentsInParent<T>()
        {
            return GetComponentsInParent<T>(false);
        }

        /// <summary>
        /// includeInactive is ignored and every ancestor's components are gathered, unlike Unity,
        /// where false leaves out those on inactive objects.
        /// </summary>
        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var list = new List<T>();
            for (Transform t = _transform; t != null; t = t.parent)
            {
                list.AddRange(t.gameObject.GetComponents<T>());
            }
            return list.ToArray();
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in ComponentList.ToArray())
            {
                if (c is MonoBehaviour mb && !mb._destroyed)
                {
                    received |= Engine.InvokeMessage(mb, methodName, value);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>
        /// options is ignored and nothing is logged when no behaviour receives the message, while
        /// Unity treats a missing receiver as an error under RequireReceiver.
        /// </summary>
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (Transform t in _transform.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
            }
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string trimmed = name.TrimStart('/');
                int slash = trimmed.IndexOf('/');
                string rootName = slash < 0 ? trimmed : trimmed.Substring(0, slash);
                foreach (GameObject root in SceneManager.LiveRoots())
                {
                    if (root.name != rootName || !root.activeInHierarchy) continue;
                    if (slash < 0) return root;
                    Transform found = root.transform.Find(trimmed.Substring(slash + 1));
                    if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
                }
                return null;
            }
            return Engine.LiveSceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        /// <summary>
        /// A tag that is not defined matches no object here, while Unity throws for it.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.LiveSceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            // Every primitive but the sphere gets a BoxCollider and the MeshFilter gets no mesh
            // here, while Unity gives capsules and cylinders a CapsuleCollider, planes and quads a
            // MeshCollider, and assigns the built-in mesh.
            go.AddComponent(type == PrimitiveType.Sphere ? typeof(SphereCollider) : typeof(BoxCollider));
            return go;
        }
    }
}
