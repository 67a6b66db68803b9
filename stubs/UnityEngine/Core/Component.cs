// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour, written for this project: headless, not Unity.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject gameObjectRef;

        public GameObject gameObject
        {
            get => gameObjectRef;
            internal set => gameObjectRef = value;
        }

        public Transform transform => gameObjectRef.transform;

        public override string name
        {
            get => gameObjectRef != null ? gameObjectRef.name : base.name;
            set { if (gameObjectRef != null) gameObjectRef.name = value; else base.name = value; }
        }

        public T GetComponent<T>() => gameObjectRef.GetComponent<T>();

        public bool TryGetComponent<T>(out T component) => gameObjectRef.TryGetComponent(out component);

        public T GetComponentInChildren<T>() => transform.FindInChildren<T>();

        /// <summary>
        /// This stub checks every ancestor, active or not, while Unity's GetComponentInParent
        /// without includeInactive passes over inactive GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }
    }

    public class Behaviour : Component
    {
        [NonSerialized] private bool _enabled = true;
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;
        [NonSerialized] internal bool enableCalled;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => _enabled && this && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(routine);

        public void StopAllCoroutines() => Coroutines.StopAll(this);
    }
}
