/*
 * Shows the shared InheritanceTooltip with this object's skill name, category and description
 * after the pointer rests on it for delay seconds. Leaving or disabling the object stops a pending
 * show and hides the tooltip. The three texts are filled in by the card views that carry this
 * trigger.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class InheritanceTooltipTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public string SkillName { get; set; }
    public string Category { get; set; }
    public string Description { get; set; }

    [SerializeField] private float delay = 0.8f;

    private Coroutine _coroutine;

    public void OnPointerEnter(PointerEventData _)
    {
        _coroutine = StartCoroutine(ShowAfterDelay());
    }

    public void OnPointerExit(PointerEventData _)
    {
        Cancel();
    }

    /// <summary>
    /// Also hides the tooltip when a hovered card is disabled or destroyed, for example when the
    /// menu rebuilds its cards.
    /// </summary>
    private void OnDisable() => Cancel();

    private void Cancel()
    {
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
            _coroutine = null;
        }

        InheritanceTooltip.Instance?.Hide();
    }

    private IEnumerator ShowAfterDelay()
    {
        yield return new WaitForSeconds(delay);
        InheritanceTooltip.Instance?.Show(SkillName, Category, Description);
    }
}
