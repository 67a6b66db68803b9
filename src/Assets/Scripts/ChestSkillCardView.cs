/*
 * Fills a skill card with the skill's icon, name and category and an optional tooltip trigger,
 * then animates it rising into place in three phases. The resting anchored position is captured
 * once, on first use. Each show starts from that rest point moved down, scaled down, tilted and
 * transparent. Phase one slides the card up while it grows, straightens and fades in; phase two
 * bounces it up and partly back; phase three settles it at rest. With default values the whole
 * show lasts about 0.63 s.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Карта навыка из сундука — slide-up анимация выезда из-под архива.
/// </summary>
public class ChestSkillCardView : MonoBehaviour
{
    [Header("UI")]
    public Image          icon;
    public TextMeshProUGUI skillNameText;
    public TextMeshProUGUI categoryText;
    public CanvasGroup    cardCanvasGroup;

    [Header("Rise Animation")]
    [Tooltip("Начальное смещение вниз от финальной позиции (px), положительное значение")]
    public float startOffsetY = 300f;
    [Tooltip("Начальный масштаб карты (0–1)")]
    public float startScale = 0.4f;
    [Tooltip("Начальный наклон назад по оси X (градусы)")]
    public float startTiltX = -50f;
    [Tooltip("Длительность фазы выезда (с)")]
    public float fallDuration = 0.4f;

    private RectTransform _rect;
    /// <summary>
    /// Rest position, read from the layout on the first show; later layout changes to this rect are
    /// not picked up.
    /// </summary>
    private Vector2       _finalPos;
    private bool          _initialized;
    private Coroutine     _animCoroutine;

    private void EnsureInitialized()
    {
        // The guard makes sure the rest position is read only once, before any animation has moved
        // the rect; reading it later could capture a displaced position.
        if (_initialized) return;
        _rect     = GetComponent<RectTransform>();
        _finalPos = _rect.anchoredPosition;
        _initialized = true;
    }

    /// <summary>Прерывает текущую анимацию и запускает показ карты заново.</summary>
    public void Show(SkillData skill)
    {
        // Stops only a run started through Show; a ShowAndWait started by another component's
        // StartCoroutine belongs to that component and is not tracked here.
        if (_animCoroutine != null) StopCoroutine(_animCoroutine);
        _animCoroutine = StartCoroutine(ShowAndWait(skill));
    }

    /// <summary>
    /// skill must be non-null, since its fields are read without a check. Callers can yield on this
    /// to wait until the card is at rest.
    /// </summary>
    public IEnumerator ShowAndWait(SkillData skill)
    {
        EnsureInitialized();

        if (icon)          icon.sprite    = skill.icon;
        if (skillNameText) skillNameText.text = skill.skillName;
        if (categoryText)  categoryText.text  = skill.IsActive ? "Активный" : "Пассивный";

        // Optional component; when present it gets the same name and category plus the
        // description.
        var tooltipTrigger = GetComponent<InheritanceTooltipTrigger>();
        if (tooltipTrigger != null)
        {
            tooltipTrigger.SkillName   = skill.skillName;
            tooltipTrigger.Category    = skill.IsActive ? "Активный" : "Пассивный";
            tooltipTrigger.Description = skill.description;
        }

        yield return RiseAnimation();
    }

    private IEnumerator RiseAnimation()
    {
        // --- Начальное состояние (карта уже под архивом, блюр всё скрывает) ---
        _rect.anchoredPosition     = _finalPos + new Vector2(0f, -startOffsetY);
        _rect.localScale           = Vector3.one * startScale;
        _rect.localEulerAngles     = new Vector3(startTiltX, 0f, 0f);
        if (cardCanvasGroup) cardCanvasGroup.alpha = 0f;

        // --- Фаза 1: выезд вверх с EaseOutQuad ---
        float elapsed = 0f;
        while (elapsed < fallDuration)
        {
            elapsed += Time.deltaTime;
            float t = Mathf.Clamp01(elapsed / fallDuration);
            // EaseOutQuad = быстрый старт, медленное замедление, как будто толкнули
            float eased = 1f - (1f - t) * (1f - t);

            // Position follows the eased curve while scale, tilt and alpha stay linear: at t = 0.5
            // with defaults the card is 75 px below rest (0.75 of 300 covered), scale 0.7, tilt
            // −25°, alpha 0.5.
            _rect.anchoredPosition     = Vector2.Lerp(_finalPos + new Vector2(0f, -startOffsetY), _finalPos, eased);
            _rect.localScale           = Vector3.Lerp(Vector3.one * startScale, Vector3.one, t);
            _rect.localEulerAngles     = new Vector3(Mathf.Lerp(startTiltX, 0f, t), 0f, 0f);
            if (cardCanvasGroup) cardCanvasGroup.alpha = t;

            yield return null;
        }

        // --- Фаза 2: лёгкий отскок вверх и обратно ---
        elapsed = 0f;
        const float bounceDuration = 0.13f;
        const float bouncePeak     = 12f; // px вверх

        while (elapsed < bounceDuration)
        {
            elapsed += Time.deltaTime;
            float t = Mathf.Clamp01(elapsed / bounceDuration);
            // Rises to 12 px over the first half, then drops to 6 px, so the phase ends half a
            // peak above rest.
            float bounceY = t < 0.5f
                ? Mathf.Lerp(0f, bouncePeak, t * 2f)        // вверх
                : Mathf.Lerp(bouncePeak, bouncePeak * 0.5f, (t - 0.5f) * 2f); // чуть вниз

            _rect.anchoredPosition = _finalPos + new Vector2(0f, bounceY);
            yield return null;
        }

        // --- Фаза 3: финальный подлёт в базовую позицию ---
        Vector2 fromPos   = _finalPos + new Vector2(0f, bouncePeak * 0.5f);
        const float settleDuration = 0.1f;
        elapsed = 0f;

        while (elapsed < settleDuration)
        {
            elapsed += Time.deltaTime;
            float t    = Mathf.Clamp01(elapsed / settleDuration);
            float eased = EaseOutCubic(t);

            _rect.anchoredPosition = Vector2.Lerp(fromPos, _finalPos, eased);
            yield return null;
        }

        // Гарантируем идеальный финал
        _rect.anchoredPosition = _finalPos;
        // Scale, tilt and alpha were last set in phase one; these lines cover a zero fallDuration,
        // where that loop never runs.
        _rect.localScale       = Vector3.one;
        _rect.localEulerAngles = Vector3.zero;
        if (cardCanvasGroup) cardCanvasGroup.alpha = 1f;
    }

    private static float EaseOutCubic(float t) => 1f - Mathf.Pow(1f - t, 3f);
}
