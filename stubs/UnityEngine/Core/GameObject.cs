// Stand-in for UnityEngine.GameObject, written for this project: headless, not Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool dontDestroyOnLoad;
        [NonSerialized] internal bool isAsset;
        [NonSerialized] private bool _activeSelf = true;

        /// <summary>
        /// A plain field with no range check, so any int is kept, whereas Unity's layer property
        /// accepts only 0 to 31.
        /// </summary>
        public int layer;

        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            var t = rect ? new RectTransform() : new Transform();
            t.gameObject = this;
            components.Add(t);
            Engine.Register(this);
        }

        public Transform transform => (Transform)components[0];

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy => _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>Host-side: turns this object and its children into a prefab asset, outside every scene.</summary>
        public GameObject MarkAsPrefab()
        {
            foreach (GameObject go in transform.SelfAndDescendants())
            {
                go.isAsset = true;
                Engine.Unregister(go);
            }
            return this;
        }

        // new GameObject(name, typeof(RectTransform)) swaps the Transform for a RectTransform, as in Unity.
        internal RectTransform MakeRect()
        {
            if (transform is RectTransform r) return r;
            var rect = new RectTransform { gameObject = this };
            transform.ReplaceWith(rect);
            components[0] = rect;
            return rect;
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            if (wasActive != activeInHierarchy) Engine.HierarchyActiveChanged(this, activeInHierarchy);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            // Only m_Type0 of each RequireComponent is added here, while Unity also adds the types
            // given in m_Type1 and m_Type2.
            foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);

            if (type == typeof(RectTransform)) return MakeRect();
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && c) return t;
            return default;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(c => c && type.IsInstanceOfType(c));

        public T[] GetComponents<T>() => components.Where(c => c).OfType<T>().ToArray();

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();

        public void SendMessage(string methodName) => SendMessage(methodName, null);

        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (Behaviour b in components.OfType<Behaviour>().ToArray())
                received |= Messages.Send(b, methodName, value == null ? Array.Empty<object>() : new[] { value });
            if (!received) Debug.LogError($"SendMessage {methodName} has no receiver on {name}!");
        }
    }
}
