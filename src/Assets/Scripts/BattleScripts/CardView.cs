/*
 * Displays one card of the hand and drives its selection visuals. Initialize fills the text and
 * icon from the card data, routes clicks to the player's select or deselect calls and subscribes
 * to the player's OnSelectionChanged. That event shows the overlay and order number and lifts the
 * card above a base position supplied from outside. Lifting and AnimateTo share the single
 * _liftCoroutine slot, which SlideOut also cancels, while the hover shake only rotates the card.
 * UpdateAffordability dims and disables cards whose modified cost no longer fits the remaining
 * stamina.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CardView : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Image             cardBackground;
    public Image             cardIcon;
    public TextMeshProUGUI   cardName;
    public TextMeshProUGUI   staminaCost;
    public GameObject        selectedOverlay;

    [Tooltip("Текст с порядковым номером выбора (1, 2, 3). Скрывается когда карта не выбрана.")]
    public TextMeshProUGUI   numberInOrder;

    [Header("Hover / Select Animation")]
    [SerializeField] private float liftAmount   = 22f;   // Смещение вверх при выборе
    [SerializeField] private float liftDuration = 0.15f;
    /// <summary>
    /// With the defaults, the tilt swings ±5 degrees and t advances 12 radians per second, which
    /// gives one full sway about every 0.52 seconds.
    /// </summary>
    [SerializeField] private float shakeAngle   = 5f;    // Макс. угол наклона при hover
    [SerializeField] private float shakeSpeed   = 12f;   // Скорость тряски

    private CardInstance     _instance;
    private PlayerBattleEntity _player;
    private Button           _button;
    private RectTransform    _rt;
    private Vector2          _basePos;      // Позиция в слоте (не в подъёме)
    /// <summary>
    /// Until SetBasePosition runs, selection changes update the overlay and number but never move
    /// the card.
    /// </summary>
    private bool             _basePosSet;
    private bool             _isSelected;
    private Coroutine        _shakeCoroutine;
    private Coroutine        _liftCoroutine;

    public CardInstance CardInstance => _instance;
    public Vector2      BasePosition => _basePos;
    public float        LiftAmount   => liftAmount;

    // ── Init ─────────────────────────────────────────────────────────────────

    private void Awake() => _rt = GetComponent<RectTransform>();

    /// <summary>
    /// Called once after instantiation; clicks, selection updates and affordability all use the
    /// player reference it stores, and OnDestroy removes the subscription.
    /// </summary>
    public void Initialize(CardInstance instance, PlayerBattleEntity player)
    {
        _instance = instance;
        _player   = player;
        _button   = GetComponent<Button>();

        var d = instance.Data;
        if (cardIcon)       cardIcon.sprite    = d.icon;
        if (cardName)       cardName.text      = d.cardName;
        // The label shows the base cost, while UpdateAffordability checks the cost after the
        // player's stat modifier.
        if (staminaCost)    staminaCost.text   = d.staminaCost.ToString();
        if (selectedOverlay) selectedOverlay.SetActive(false);
        if (numberInOrder)  numberInOrder.gameObject.SetActive(false);

        var tooltip = GetComponent<CardTooltipTrigger>();
        if (tooltip != null) tooltip.Description = d.description;

        if (_button != null) _button.onClick.AddListener(OnClicked);
        else Debug.LogError("[CardView] Button component not found on prefab!", gameObject);

        _player.OnSelectionChanged += UpdateSelectedState;
    }

    private void OnDestroy()
    {
        if (_player != null) _player.OnSelectionChanged -= UpdateSelectedState;
    }

    /// <summary>HotbarAnimator вызывает это чтобы запомнить позицию рамки.</summary>
    public void SetBasePosition(Vector2 pos) { _basePos = pos; _basePosSet = true; }

    // ── Hover shake ───────────────────────────────────────────────────────────

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Selected cards do not shake, and unaffordable ones stay silent on hover.
        if (_isSelected) return; 
       
        if (_button != null && !_button.interactable) return;

        UIAudioManager.Instance?.PlayHover();
        StartShake();
    }

    public void OnPointerExit(PointerEventData eventData) => StopShake();

    private void StartShake()
    {
        if (_shakeCoroutine != null) StopCoroutine(_shakeCoroutine);
        _shakeCoroutine = StartCoroutine(ShakeRoutine());
    }

    private void StopShake()
    {
        if (_shakeCoroutine != null) { StopCoroutine(_shakeCoroutine); _shakeCoroutine = null; }
        // Сброс вращения
        _rt.localRotation = Quaternion.identity;
    }

    private IEnumerator ShakeRoutine()
    {
        float t = 0f;
        while (true)
        {
            // At 60 fps, each frame adds about 0.2 radians.
            t += Time.deltaTime * shakeSpeed;
            float angle = Mathf.Sin(t) * shakeAngle;
            _rt.localRotation = Quaternion.Euler(0f, 0f, angle);
            yield return null;
        }
    }

    // ── Click ─────────────────────────────────────────────────────────────────

    private void OnClicked()
    {
        UIAudioManager.Instance?.PlayClick();
        // Clicking toggles: a card already in the selection is removed, otherwise the player
        // decides whether it can be added.
        if (_player.selectedCards.Contains(_instance))
            _player.DeselectCard(_instance);
        else
            _player.TrySelectCard(_instance);
    }

    // ── Selection state ───────────────────────────────────────────────────────

    private void UpdateSelectedState(System.Collections.Generic.List<CardInstance> selected)
    {
        // Cards hidden by SlideOut ignore further selection events.
        if (!gameObject.activeInHierarchy) return;
        // IndexOf is zero-based, so the first pick shows 1.
        int order     = selected.IndexOf(_instance);
        bool wasSelected = _isSelected;
        _isSelected   = order >= 0;

        // Overlay
        if (selectedOverlay) selectedOverlay.SetActive(_isSelected);

        // Номер
        if (numberInOrder)
        {
            numberInOrder.gameObject.SetActive(_isSelected);
            if (_isSelected)
                numberInOrder.text = (order + 1).ToString();
        }

        // Подъём при выборе / возврат при снятии
        if (_basePosSet && _isSelected != wasSelected)
        {
            // Only a change of state moves the card, and the shake is stopped first so the
            // rotation is reset before lifting.
            StopShake();
            AnimateLift(_isSelected);
        }

        // Every selection change alters the committed stamina, so affordability is recomputed on
        // each one.
        UpdateAffordability();
    }

    private void AnimateLift(bool lifted)
    {
        if (!_basePosSet) return;
        // With base (100, 0) and the default lift of 22, the target is (100, 22); deselecting
        // returns the card to (100, 0).
        Vector2 target = _basePos + (lifted ? Vector2.up * liftAmount : Vector2.zero);
        if (_liftCoroutine != null) StopCoroutine(_liftCoroutine);
        // Starting from the current position lets an interrupted lift reverse smoothly.
        _liftCoroutine = StartCoroutine(MoveToRoutine(_rt.anchoredPosition, target, liftDuration));
    }

    /// <summary>Анимированное движение карты в указанную позицию (используется при подтверждении хода).</summary>
    public void AnimateTo(Vector2 target, float duration)
    {
        StopShake();
        if (_liftCoroutine != null) StopCoroutine(_liftCoroutine);
        _liftCoroutine = StartCoroutine(MoveToRoutine(_rt.anchoredPosition, target, duration));
    }

    /// <summary>Убирает визуалы выбора (overlay, номер) — карта переходит в режим шага.</summary>
    public void ClearSelectedVisuals()
    {
        // Only the visuals and the flag change; the card keeps its position.
        _isSelected = false;
        if (selectedOverlay) selectedOverlay.SetActive(false);
        if (numberInOrder)   numberInOrder.gameObject.SetActive(false);
    }

    /// <summary>Анимация ухода карты вниз с исчезновением.</summary>
    public void SlideOut(float offsetY, float duration)
    {
        StopShake();
        if (_liftCoroutine != null) StopCoroutine(_liftCoroutine);
        // This coroutine is not kept in a field; it finishes by deactivating the object.
        StartCoroutine(SlideOutRoutine(offsetY, duration));
    }

    private IEnumerator SlideOutRoutine(float offsetY, float duration)
    {
        // Added on demand and shared with UpdateAffordability, which sets the alpha the fade
        // starts from.
        var cg      = GetComponent<CanvasGroup>();
        if (cg == null) cg = gameObject.AddComponent<CanvasGroup>();
        var from    = _rt.anchoredPosition;
        var to      = from + Vector2.down * offsetY;
        float startAlpha = cg.alpha;
        float elapsed = 0f;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            float t = Mathf.Clamp01(elapsed / duration);
            // Position eases in while alpha fades linearly: halfway through, the card has moved
            // 12.5% of the distance and lost half its opacity.
            _rt.anchoredPosition = Vector2.Lerp(from, to, EaseInCubic(t));
            cg.alpha = Mathf.Lerp(startAlpha, 0f, t);
            yield return null;
        }

        _rt.anchoredPosition = to;
        cg.alpha = 0f;
        gameObject.SetActive(false);
    }

    private IEnumerator MoveToRoutine(Vector2 from, Vector2 to, float duration)
    {
        // A zero duration skips the loop and snaps straight to the target.
        float elapsed = 0f;
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            float t = Mathf.Clamp01(elapsed / duration);
            // Ease-out cubic covers most of the ground early: t = 0.5 gives 0.875 of the way.
            _rt.anchoredPosition = Vector2.LerpUnclamped(from, to, EaseOutCubic(t));
            yield return null;
        }
        _rt.anchoredPosition = to;
        // Clearing the slot lets later calls see that no move is running.
        _liftCoroutine = null;
    }

    // ── Public API ────────────────────────────────────────────────────────────

    public void SetInteractable(bool value)
    {
        if (_button) _button.interactable = value;
    }

    public void UpdateAffordability()
    {
        if (_player == null || _instance == null) return;

        bool isAlreadySelected  = _player.selectedCards.Contains(_instance);
        bool canAffordAdditional = false;

        if (!isAlreadySelected)
        {
            int thisCost      = _player.StatsModifier.ApplyStaminaCost(_instance.Data.staminaCost);
            int currentSelected = _player.SelectedStaminaCost();
            // Example: stamina 5 with 3 already committed admits a card costing 2 (5 - 3 - 2 = 0)
            // but not one costing 3.
            canAffordAdditional = _player.currentStamina - currentSelected - thisCost >= 0;
        }

        // Selected cards stay clickable so they can be deselected even when stamina is spent.
        bool canInteract = isAlreadySelected || canAffordAdditional;

        if (_button) _button.interactable = canInteract;

        var cg = GetComponent<CanvasGroup>();
        if (cg == null) cg = gameObject.AddComponent<CanvasGroup>();
        // Cards that cannot be afforded drop to 45% opacity as well as losing interaction.
        cg.alpha = canInteract ? 1f : 0.45f;
    }

    // ── Easing ────────────────────────────────────────────────────────────────

    private static float EaseOutCubic(float t) => 1f - Mathf.Pow(1f - t, 3f);
    private static float EaseInCubic(float t)  => t * t * t;
}
