/*
 * A slide-in side panel listing the player's skills. Awake registers it, parks the panel at
 * hiddenX, wires the blocker button to Toggle and deactivates the object. Open activates it and
 * slides to visibleX, while Close slides to hiddenX and deactivates only when the slide ends.
 * Populate rebuilds one card per skill from the prefab, and each slide cancels the previous one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleInventoryPanel : MonoBehaviour
{
    [Header("Animation")]
    public RectTransform panel;
    [Tooltip("X позиция когда панель открыта")]
    public float visibleX;
    [Tooltip("X позиция когда панель скрыта (левее экрана)")]
    public float hiddenX = -400f;
    public float slideDuration = 0.3f;

    [Header("Skill Cards")]
    public Transform skillContainer;
    public GameObject skillCardPrefab;

    [Header("Close on click")]
    [Tooltip("Прозрачная кнопка поверх остального UI для закрытия по клику на панель")]
    public Button panelClickBlocker;

    private bool _isOpen;
    private readonly List<GameObject> _skillCards = new List<GameObject>();
    private Coroutine _slideCoroutine;

    private void Awake()
    {
        // Registration happens before SetActive(false), so the service stays reachable while the
        // panel is hidden, and Awake does not run again when it is reactivated.
        ServiceLocator.Instance.RegisterService(this);
        if (panel)
            panel.anchoredPosition = new Vector2(hiddenX, panel.anchoredPosition.y);
        if (panelClickBlocker)
            panelClickBlocker.onClick.AddListener(Toggle);

        gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        ServiceLocator.Instance.UnregisterService<BattleInventoryPanel>();
    }

    public void Populate(PlayerBattleEntity player)
    {
        PopulateSkills(player);
    }

    private void PopulateSkills(PlayerBattleEntity player)
    {
        // Old cards are destroyed before new ones are built, but Destroy takes effect at the end
        // of the frame, so they linger until then.
        foreach (var go in _skillCards)
            Destroy(go);
        _skillCards.Clear();

        foreach (var skill in player.skillLoadout.GetAll())
        {
            var go = Instantiate(skillCardPrefab, skillContainer);
            go.GetComponent<InventorySkillCardView>()?.Initialize(skill);
            _skillCards.Add(go);
        }
    }

    public void Toggle()
    {
        if (_isOpen) Close(); else Open();
    }

    public void Open()
    {
        // The flag makes repeated Open or Close calls no-ops, and it changes immediately, before
        // the slide finishes.
        if (_isOpen) return;
        _isOpen = true;
        // Activation must come before Slide, because coroutines cannot start on an inactive
        // GameObject.
        gameObject.SetActive(true);
        Slide(visibleX);
    }

    public void Close()
    {
        if (!_isOpen) return;
        _isOpen = false;
        // Deactivation waits for the slide to end, since deactivating the object stops its running
        // coroutines.
        Slide(hiddenX, () => gameObject.SetActive(false));
    }

    private void Slide(float targetX, System.Action onComplete = null)
    {
        if (_slideCoroutine != null)
            StopCoroutine(_slideCoroutine);
        _slideCoroutine = StartCoroutine(SlideRoutine(targetX, onComplete));
    }

    private IEnumerator SlideRoutine(float targetX, System.Action onComplete)
    {
        // Starting from the current x lets an interrupted slide reverse smoothly from where it
        // stopped.
        float startX = panel.anchoredPosition.x;
        float elapsed = 0f;
        while (elapsed < slideDuration)
        {
            elapsed += Time.deltaTime;
            float t = Mathf.Clamp01(elapsed / slideDuration);
            // Eases out, so at t = 0.5 the panel has covered 1 - 0.125 = 0.875 of the distance and
            // most of the movement happens early.
            float x = Mathf.Lerp(startX, targetX, EaseOutCubic(t));
            panel.anchoredPosition = new Vector2(x, panel.anchoredPosition.y);
            yield return null;
        }
        // Pins the final x and then runs the callback, including when slideDuration is 0 or less.
        panel.anchoredPosition = new Vector2(targetX, panel.anchoredPosition.y);
        onComplete?.Invoke();
    }

    private static float EaseOutCubic(float t) => 1f - Mathf.Pow(1f - t, 3f);
}
