// Stand-in for UnityEngine.Object and ScriptableObject, written for this project: headless, not Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] private string _name = "";
        [NonSerialized] internal bool destroyed;

        public HideFlags hideFlags;

        public virtual string name
        {
            get => _name;
            set => _name = value ?? "";
        }

        public static implicit operator bool(Object obj) => !ReferenceEquals(obj, null) && !obj.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a;
            bool bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;

        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public override string ToString() => $"{name} ({GetType().Name})";

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Cloner.Clone(original, parent, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Cloner.Clone(original, null, position, rotation);

        public static void Destroy(Object obj)
        {
            if (obj) Engine.QueueDestroy(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj) Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // A child object is handled by marking its root, while Unity accepts only root objects
            // and warns about others.
            if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        public static T FindFirstObjectByType<T>() where T : Object => FindObjectsByType<T>(FindObjectsSortMode.None).FirstOrDefault();

        /// <summary>
        /// sortMode is ignored, so results follow registration and component order even where Unity
        /// would sort by instance ID.
        /// </summary>
        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in Engine.SceneObjects.ToArray())
            {
                if (!go || !go.activeInHierarchy) continue;
                if (go is T asGo) found.Add(asGo);
                foreach (Component c in go.components)
                    if (c is T t && c) found.Add(t);
            }
            return found.ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            var asset = new T();
            asset.name = typeof(T).Name;
            return asset;
        }
    }
}
