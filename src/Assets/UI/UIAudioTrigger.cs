using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Триггер звука для кнопки. Реализует IPointerEnterHandler и IPointerClickHandler
/// и воспроизводит звуки через UIAudioManager, если он существует.
/// </summary>
public class UIAudioTrigger : MonoBehaviour, IPointerEnterHandler, IPointerClickHandler
{
    public void OnPointerEnter(PointerEventData eventData)
    {
        // With no manager present, no sound plays and no error is raised.
        UIAudioManager.Instance?.PlayHover();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        UIAudioManager.Instance?.PlayClick();
    }
}
