/*
 * Shows the shared tooltip with the card's description after a hover delay, and cancels and hides
 * it when the pointer leaves or the card is disabled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Вешается на карту. Показывает тултип при наведении курсора.
/// Тултип задерживается после наведения для лучшего UX со множеством карт.
/// </summary>
public class CardTooltipTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private float delay = 1f;

    public string Description { get; set; }

    private Coroutine _showCoroutine;

    public void OnPointerEnter(PointerEventData eventData)
    {
        // With the default delay, the tooltip appears one second after the pointer enters.
        _showCoroutine = StartCoroutine(ShowAfterDelay());
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (_showCoroutine != null)
        {
            StopCoroutine(_showCoroutine);
            _showCoroutine = null;
        }
        CardTooltip.Instance?.Hide();
    }

    /// <summary>
    /// Covers cards that are deactivated while hovered, such as ones that slide out.
    /// </summary>
    private void OnDisable()
    {
        if (_showCoroutine != null)
        {
            StopCoroutine(_showCoroutine);
            _showCoroutine = null;
        }
        CardTooltip.Instance?.Hide();
    }

    private IEnumerator ShowAfterDelay()
    {
        yield return new WaitForSeconds(delay);
        // An empty description shows nothing.
        if (!string.IsNullOrEmpty(Description))
            CardTooltip.Instance?.Show(Description);
    }
}
