/*
 * Drives the chest reward panel. Open filters the chest's skills down to those the player lacks,
 * freezes the player controller, frees the cursor and starts a sequence that fades the panel in
 * and then shows a random card. The take button equips that skill and closes the panel; the
 * replace button drops the card from the pool and draws another. Closing fades out, deactivates
 * the panel, and gives back control and a locked cursor. The player, the pool and the current
 * skill are kept in fields between these calls.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI открытия сундука: fade-in блюра → карта выезжает из-под него.
/// Висит на дочернем объекте Canvas, который начинает деактивированным.
/// На Canvasе: Canvas + CanvasGroup + этот скрипт.
/// </summary>
public class ChestUI : MonoBehaviour
{
    [Header("Refs")]
    public CanvasGroup      canvasGroup;
    public ChestSkillCardView cardView;
    public Button           takeButton;
    public Button           replaceButton;
    public TextMeshProUGUI  noMoreLabel;
    public TextMeshProUGUI  noSlotsLabel;

    [Header("Fade")]
    public float fadeDuration = 0.25f;

    private PlayerBattleEntity _player;
    private SkillData          _currentSkill;
    private List<SkillData>    _pool = new List<SkillData>();

    private void Awake()
    {
        // Registers before deactivating itself, so the chest can find the panel while it is
        // hidden; OnDestroy undoes the registration.
        ServiceLocator.Instance.RegisterService<ChestUI>(this);
        gameObject.SetActive(false);
        takeButton?.onClick.AddListener(OnTake);
        replaceButton?.onClick.AddListener(OnReplace);
    }

    private void OnDestroy()
    {
        ServiceLocator.Instance.UnregisterService<ChestUI>();
    }

    public void Open(PlayerBattleEntity player, List<SkillData> possibleSkills)
    {
        _player = player;
        // Copied so the removals below and in OnReplace never touch the chest's own list.
        _pool   = new List<SkillData>(possibleSkills);

        foreach (var owned in player.skillLoadout.GetAll())
            _pool.Remove(owned);

        if (_pool.Count == 0)
        {
            Debug.Log("[ChestUI] Нет новых навыков для выдачи — все уже есть у игрока.");
            // Returns before any controller or cursor change, so the player keeps control and
            // nothing is shown.
            return;
        }

        var controller = ServiceLocator.Instance.GetService<ThirdPersonController>();
        if (controller) controller.enabled = false;

        Cursor.lockState = CursorLockMode.None;
        Cursor.visible   = true;

        // Фон изначально невидим
        gameObject.SetActive(true);
        if (canvasGroup) canvasGroup.alpha = 0f;

        // Скрываем UI до начала анимации
        if (noMoreLabel) noMoreLabel.gameObject.SetActive(false);
        if (noSlotsLabel) noSlotsLabel.gameObject.SetActive(false);
        if (cardView)    cardView.gameObject.SetActive(false);
        if (takeButton)  takeButton.interactable    = false;
        if (replaceButton) replaceButton.interactable = false;

        StartCoroutine(OpenSequence());
    }

    private IEnumerator OpenSequence()
    {
        // --- Фаза 1: fade-in блюра и фона ---
        yield return StartCoroutine(Fade(0f, 1f));

        // --- Фаза 2: показ карты с выездом ---
        yield return StartCoroutine(PickAndShowCard());
    }

    private IEnumerator PickAndShowCard()
    {
        if (_pool.Count == 0) yield break;

        // The upper bound is exclusive: with three skills in the pool, idx is 0, 1 or 2.
        int idx      = Random.Range(0, _pool.Count);
        _currentSkill = _pool[idx];

        bool hasFreeSlot     = _player.skillLoadout.FreeSlots > 0;
        // With a single skill left, replacing would show nothing new, so the replace button stays
        // off and noMoreLabel appears.
        bool hasAlternatives = _pool.Count > 1;

        if (noMoreLabel)  noMoreLabel.gameObject.SetActive(!hasAlternatives);
        if (noSlotsLabel) noSlotsLabel.gameObject.SetActive(!hasFreeSlot);

        // Показываем карту и ждём анимации
        if (cardView)
        {
            cardView.gameObject.SetActive(true);
            yield return StartCoroutine(cardView.ShowAndWait(_currentSkill));
        }

        // Кнопки — только после завершения анимации карты
        if (takeButton)    takeButton.interactable    = hasFreeSlot;
        if (replaceButton) replaceButton.interactable = hasAlternatives;
    }

    private void OnTake()
    {
        // A negative slot counts as failure: the panel stays open, take is disabled and the
        // no-slots label is shown.
        int slot = _player.skillLoadout.Equip(_currentSkill);
        if (slot >= 0)
        {
            Close();
            return;
        }

        Debug.LogWarning("[ChestUI] Нет свободных слотов для навыка.");
        if (takeButton)   takeButton.interactable   = false;
        if (noSlotsLabel) noSlotsLabel.gameObject.SetActive(true);
    }

    private void OnReplace()
    {
        // Each replace shrinks the pool by one; from three skills, two replaces leave one and
        // disable the replace button.
        _pool.Remove(_currentSkill);
        _currentSkill = null;

        if (takeButton)    takeButton.interactable    = false;
        if (replaceButton) replaceButton.interactable = false;

        if (cardView) cardView.gameObject.SetActive(false);

        // Переходим сразу к следующей карте (без fade-цикла — уже открыт)
        StartCoroutine(PickAndShowCard());
    }

    private void Close()
    {
        StartCoroutine(CloseSequence());
    }

    private IEnumerator CloseSequence()
    {
        yield return StartCoroutine(Fade(1f, 0f));
        // Deactivating halts this object's coroutines, but no yield follows, so the lines below
        // still run in this same step.
        gameObject.SetActive(false);

        var controller = ServiceLocator.Instance.GetService<ThirdPersonController>();
        if (controller) controller.enabled = true;

        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible   = false;
    }

    private IEnumerator Fade(float from, float to)
    {
        // Without a CanvasGroup the fade is skipped and the calling sequence continues at once.
        if (canvasGroup == null) yield break;

        float elapsed = 0f;
        // Starts from an explicit value; with fadeDuration 0.25, alpha is halfway after 0.125 s.
        canvasGroup.alpha = from;

        while (elapsed < fadeDuration)
        {
            elapsed += Time.deltaTime;
            canvasGroup.alpha = Mathf.Lerp(from, to, Mathf.Clamp01(elapsed / fadeDuration));
            yield return null;
        }

        canvasGroup.alpha = to;
    }
}
