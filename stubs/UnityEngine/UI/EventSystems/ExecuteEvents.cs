// Stand-in for the delivery of pointer events by UnityEngine.EventSystems, written for this project: headless, not Unity.
// Host-side: the host calls these to send a pointer event to an object, as the event system would after its raycast.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public static class ExecuteEvents
    {
        public static bool PointerEnter(GameObject go, PointerEventData eventData = null) =>
            Execute<IPointerEnterHandler>(go, eventData, (h, e) => h.OnPointerEnter(e));

        public static bool PointerExit(GameObject go, PointerEventData eventData = null) =>
            Execute<IPointerExitHandler>(go, eventData, (h, e) => h.OnPointerExit(e));

        public static bool PointerClick(GameObject go, PointerEventData eventData = null) =>
            Execute<IPointerClickHandler>(go, eventData, (h, e) => h.OnPointerClick(e));

        /// <summary>
        /// Nothing reaches an inactive object or one under a CanvasGroup that does not block raycasts;
        /// otherwise the event goes to the enabled handlers of the first object, from go up through its parents, that has any.
        /// </summary>
        private static bool Execute<T>(GameObject go, PointerEventData eventData, Action<T, PointerEventData> call) where T : class, IEventSystemHandler
        {
            if (!go || !go.activeInHierarchy || !CanvasGroup.AllowsRaycasts(go)) return false;
            eventData ??= new PointerEventData();
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                List<T> handlers = Handlers<T>(t.gameObject);
                if (handlers.Count == 0) continue;
                foreach (T handler in handlers) call(handler, eventData);
                return true;
            }
            return false;
        }

        private static List<T> Handlers<T>(GameObject go) where T : class, IEventSystemHandler
        {
            var handlers = new List<T>();
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is not T handler) continue;
                if (c is Behaviour b && !b.isActiveAndEnabled) continue;
                handlers.Add(handler);
            }
            return handlers;
        }
    }
}
