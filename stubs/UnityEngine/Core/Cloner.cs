// Stand-in for Object.Instantiate's copying, written for this project: headless, not Unity.
// Copies a GameObject with its children and components: the serialized fields are copied (public or
// [SerializeField], not [NonSerialized]; every field of the stand-in's own components), references inside
// the copied hierarchy point at the copies, and the copy then gets Awake/OnEnable like a loaded object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly object Keep = new object();
        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Unity's Instantiate also copies other Objects, such as ScriptableObjects; this stub
            // throws ArgumentException for anything that is not a GameObject or a Component.
            if (source == null) throw new ArgumentException($"Instantiate: {original} is not a GameObject or a Component");

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool wasLoading = Engine.Loading;
            Engine.Loading = true;
            GameObject copy;
            try
            {
                copy = CopyTree(source, map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
                copy.name = source.name + "(Clone)";
                copy.transform.SetParent(parent, false);
                if (position.HasValue) copy.transform.position = position.Value;
                if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            }
            finally
            {
                Engine.Loading = wasLoading;
            }

            if (!wasLoading) Engine.WakeAll(copy.transform.SelfAndDescendants());
            return original is GameObject ? (T)(object)copy : (T)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform) { layer = source.layer };
            copy.SetActive(source.activeSelf);
            copy.transform.CopyFrom(source.transform);
            map[source] = copy;
            map[source.transform] = copy.transform;

            foreach (Component c in source.components.Skip(1))
            {
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.gameObject = copy;
                copy.components.Add(clone);
                map[c] = clone;
            }

            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, map).transform.SetParentSilently(copy.transform);
            return copy;
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            bool ownType = from.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!ownType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    object value = CopyValue(f.GetValue(from), map);
                    if (value != Keep) f.SetValue(to, value);
                }
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null:
                case string _:
                    return value;
                case Object obj:
                    return map.TryGetValue(obj, out object mapped) ? mapped : obj;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                        newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) newList.Add(CopyValue(item, map));
                    return newList;
            }

            Type vt = value.GetType();
            if (vt.IsValueType) return value;
            // A value from UnityEngine.Events becomes a new empty instance, so the copy loses the
            // listeners set in the inspector, which Unity's Instantiate copies along with the
            // event.
            if (vt.Namespace == "UnityEngine.Events") return Activator.CreateInstance(vt, true);
            if (vt.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = Activator.CreateInstance(vt, true);
                CopyFields(value, copy, map);
                return copy;
            }
            return Keep;
        }
    }
}
