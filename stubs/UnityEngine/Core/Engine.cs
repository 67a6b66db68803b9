// Stand-in for Unity's player loop, written for this project: headless, not Unity.
// Keeps the live GameObjects, calls the lifecycle messages, runs frames, destroys objects and loads scenes.
// The host drives it: Engine.Frame() runs one frame of 1/60 s.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> SceneObjects = new List<GameObject>();
        private static readonly List<Object> DestroyQueue = new List<Object>();

        /// <summary>True while a scene is being built: lifecycle calls wait until the whole scene exists.</summary>
        internal static bool Loading;

        internal static void Register(GameObject go)
        {
            if (!go.isAsset) SceneObjects.Add(go);
        }

        internal static void Unregister(GameObject go) => SceneObjects.Remove(go);

        private static IEnumerable<Behaviour> Behaviours(GameObject go) => go.components.OfType<Behaviour>().ToArray();

        // ---- Lifecycle ---------------------------------------------------------------

        internal static void ComponentAdded(Component c)
        {
            if (Loading || c.gameObject.isAsset || !(c is Behaviour b) || !c.gameObject.activeInHierarchy) return;
            Wake(b);
        }

        private static void Wake(Behaviour b)
        {
            if (!b || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Messages.Send(b, "Awake");
            }
            if (b && b.enabled && !b.enableCalled && b.gameObject.activeInHierarchy)
            {
                b.enableCalled = true;
                Messages.Send(b, "OnEnable");
            }
        }

        private static void Sleep(Behaviour b)
        {
            if (!b.enableCalled) return;
            b.enableCalled = false;
            Messages.Send(b, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (Loading || b.gameObject.isAsset || !b.awoken || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Wake(b);
            else Sleep(b);
        }

        internal static void HierarchyActiveChanged(GameObject root, bool active)
        {
            if (Loading || root.isAsset) return;
            foreach (GameObject go in root.transform.SelfAndDescendants().ToArray())
            {
                foreach (Behaviour b in Behaviours(go))
                {
                    if (active) Wake(b);
                    else
                    {
                        Sleep(b);
                        if (b is MonoBehaviour mb) Coroutines.StopAll(mb);
                    }
                }
            }
        }

        /// <summary>Awake/OnEnable for every object of a scene just built, before any Start.</summary>
        internal static void WakeAll(IEnumerable<GameObject> objects)
        {
            foreach (GameObject go in objects.ToArray())
                foreach (Behaviour b in Behaviours(go))
                    Wake(b);
        }

        // ---- Frame -------------------------------------------------------------------

        /// <summary>
        /// Runs one frame: Start, the input (pointer events the host sends, as the event system would after Start),
        /// Update, physics triggers, coroutines, LateUpdate, end of frame.
        /// </summary>
        public static void Frame(Action input = null)
        {
            Time.Advance(FrameTime);

            foreach (Behaviour b in AllBehaviours())
            {
                if (b.started || !b.awoken || !b.isActiveAndEnabled) continue;
                b.started = true;
                Messages.Send(b, "Start");
            }

            input?.Invoke();
            // Unlike Unity's player loop, no FixedUpdate message is sent.
            Send("Update");
            // Unity runs physics, trigger messages included, before Update; here triggers come
            // after Update and ahead of the coroutines.
            Physics.StepTriggers();
            Coroutines.ResumeFrame();
            Send("LateUpdate");
            Coroutines.ResumeEndOfFrame();

            // Unity destroys objects before rendering, so ahead of WaitForEndOfFrame coroutines;
            // here queued destroys run only after those coroutines have resumed.
            FlushDestroyQueue();
            SceneManager.LoadPending();
        }

        private static void Send(string message)
        {
            foreach (Behaviour b in AllBehaviours())
                if (b.started && b.isActiveAndEnabled) Messages.Send(b, message);
        }

        internal static Behaviour[] AllBehaviours() =>
            SceneObjects.ToArray().Where(go => go.activeInHierarchy).SelectMany(Behaviours).ToArray();

        // ---- Destroy -----------------------------------------------------------------

        internal static void QueueDestroy(Object obj)
        {
            if (!DestroyQueue.Contains(obj)) DestroyQueue.Add(obj);
        }

        private static void FlushDestroyQueue()
        {
            while (DestroyQueue.Count > 0)
            {
                Object obj = DestroyQueue[0];
                DestroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                DestroyGameObject(go);
                return;
            }
            if (obj is Component c && !(c is Transform))
            {
                if (c is Behaviour b && !c.gameObject.isAsset)
                {
                    if (c.gameObject.activeInHierarchy) Sleep(b);
                    if (b is MonoBehaviour mb) Coroutines.StopAll(mb);
                    if (b.awoken) Messages.Send(b, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }

        private static void DestroyGameObject(GameObject root)
        {
            GameObject[] all = root.transform.SelfAndDescendants().ToArray();
            if (root.activeInHierarchy && !root.isAsset)
                foreach (GameObject go in all)
                    foreach (Behaviour b in Behaviours(go))
                        Sleep(b);

            foreach (GameObject go in all)
            {
                foreach (Behaviour b in Behaviours(go))
                {
                    if (b is MonoBehaviour mb) Coroutines.StopAll(mb);
                    if (b.awoken && !go.isAsset) Messages.Send(b, "OnDestroy");
                }
            }

            root.transform.SetParentSilently(null);
            foreach (GameObject go in all)
            {
                foreach (Component c in go.components) c.destroyed = true;
                go.destroyed = true;
                SceneObjects.Remove(go);
            }
        }

        /// <summary>Destroys every live object at once; with keepPersistent, those kept by DontDestroyOnLoad stay.</summary>
        internal static void DestroyAll(bool keepPersistent)
        {
            foreach (GameObject go in SceneObjects.ToArray())
                if (go && go.transform.parent == null && !(keepPersistent && go.dontDestroyOnLoad))
                    DestroyGameObject(go);
        }

        // ---- Quit and reset ----------------------------------------------------------

        internal static void Quit()
        {
            foreach (Behaviour b in AllBehaviours())
                if (b.awoken) Messages.Send(b, "OnApplicationQuit");
            PlayerPrefs.Save();
            DestroyAll(false);
        }

        /// <summary>Host-side, for tests: destroys every object, kept ones too, and forgets queued work.</summary>
        public static void Reset()
        {
            DestroyAll(false);
            DestroyQueue.Clear();
            Coroutines.Clear();
            SceneManager.ClearPending();
            InputSystem.Keyboard.current = new InputSystem.Keyboard();
            InputSystem.Mouse.current = new InputSystem.Mouse();
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }
    }
}
