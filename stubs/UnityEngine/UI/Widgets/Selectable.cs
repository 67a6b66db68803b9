// Stand-in for UnityEngine.UI.Selectable and Button, written for this project: headless, not Unity.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : Behaviour
    {
        [field: SerializeField] public bool interactable { get; set; } = true;

        /// <summary>Active and enabled, interactable, and no CanvasGroup on it or above forbids interaction.</summary>
        public bool IsInteractable() => isActiveAndEnabled && interactable && CanvasGroup.AllowsInteraction(gameObject);
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick => m_OnClick ??= new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsInteractable()) onClick.Invoke();
        }
    }
}
